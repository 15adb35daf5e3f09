// Stand-in for the outside RefresherClient library. serialport.cs only names its namespace with a
// using directive and calls nothing from it, so the namespace is all that is declared here.
namespace RefresherClient
{
}
