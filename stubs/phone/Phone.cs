// Stand-in for the mobile phone, a device that is not on this machine. It answers, on its standard
// input and output, the AT commands that SMS_Smart sends when it reads a phone, from a text file
// that holds the phone's details and its stored messages (see phone.txt). Run it behind a
// pseudo-terminal, which the program then opens as its serial port:
//   socat pty,link=/tmp/phone,raw,echo=0 EXEC:"mono phone.exe phone.txt"
// Commands are echoed until ATE0 turns the echo off; a command it does not know gets ERROR.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Phone
{
    public class Program
    {
        private static Dictionary<string, string> details = new Dictionary<string, string>();
        // Each stored message: its status (0 unread, 1 read, 2 unsent, 3 sent) and its PDU in hex.
        private static List<string[]> messages = new List<string[]>();

        public static void Main(string[] args)
        {
            foreach (string line in File.ReadAllLines(args[0]))
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq < 0)
                    continue;
                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                if (key == "message")
                    messages.Add(value.Split(','));
                else
                    details[key] = value;
            }

            Stream input = Console.OpenStandardInput();
            Stream output = Console.OpenStandardOutput();
            bool echo = true;
            StringBuilder command = new StringBuilder();
            int b;
            while ((b = input.ReadByte()) >= 0)
            {
                if (b != '\r')
                {
                    if (b != '\n')
                        command.Append((char)b);
                    continue;
                }
                string cmd = command.ToString().Trim();
                command.Length = 0;
                if (cmd.Length == 0)
                    continue;
                string plain = cmd.Replace(" ", "").ToUpper();
                string reply = Answer(plain);
                if (echo)
                    reply = cmd + "\r" + reply;
                if (plain == "ATE0")
                    echo = false;
                byte[] bytes = Encoding.ASCII.GetBytes(reply);
                output.Write(bytes, 0, bytes.Length);
                output.Flush();
            }
        }

        private static string Answer(string cmd)
        {
            switch (cmd)
            {
                case "AT":
                case "ATE0":
                case "AT+CMGF=0":
                    return "\r\nOK\r\n";
                case "AT+CGMI": return Info("maker");
                case "AT+CGMM": return Info("model");
                case "AT+CGMR":
                case "AT+GMR": return Info("revision");
                case "AT+CGSN": return Info("imei");
                case "AT+CIMI": return Info("imsi");
                case "AT+CSCA?": return Info("+CSCA: \"" + details["csca"] + "\",145");
                case "AT+COPS?": return Info("+COPS: 0,0,\"" + details["operator"] + "\"");
                case "AT+CBC": return Info("+CBC: 0," + details["battery"]);
                case "AT+CSQ": return Info("+CSQ: " + details["signal"] + ",99");
                case "AT+CPMS=\"MT\"":
                    return Info("+CPMS: " + messages.Count + ",100," + messages.Count + ",100," + messages.Count + ",100");
            }
            if (cmd.StartsWith("AT+CMGL=") && "01234".IndexOf(cmd.Substring(8)) >= 0 && cmd.Length == 9)
            {
                StringBuilder list = new StringBuilder();
                for (int i = 0; i < messages.Count; i++)
                {
                    string pdu = messages[i][1];
                    if (cmd.Substring(8) != "4" && messages[i][0] != cmd.Substring(8))
                        continue;
                    // The length counts the octets after the message centre's address.
                    int length = pdu.Length / 2 - 1 - Convert.ToInt32(pdu.Substring(0, 2), 16);
                    list.Append("\r\n+CMGL: " + (i + 1) + "," + messages[i][0] + ",," + length + "\r\n" + pdu);
                }
                return list + "\r\n\r\nOK\r\n";
            }
            return "\r\nERROR\r\n";
        }

        // A reply with one line of information, then OK.
        private static string Info(string value)
        {
            if (details.ContainsKey(value))
                value = details[value];
            return "\r\n" + value + "\r\n\r\nOK\r\n";
        }
    }
}
