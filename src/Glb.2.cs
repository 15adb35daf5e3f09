/*
 * Holds three helpers for the main window: a list view column sorter, an MMS sender over HTTP, and
 * owner-draw painting for menu items. The sorter keeps each column's direction in the shared
 * Glb.Sorter array and flips it whenever a sorter is built for that column. Menu painting uses the
 * colours and font held in Glb. MMSender posts the bytes from an MMessage to a settable URL,
 * optionally through a proxy, and returns the reply body.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;
 
 namespace SMS_Smart
{
    class ListViewItemComparer : System.Collections.IComparer
    {
        private int col;
        private frmMain wndMain;

        public ListViewItemComparer()
        {
            col = 0;
        }
        /// <summary>
        /// Each construction flips Glb.Sorter for the column between 1 and -1, so building a new
        /// comparer on each header click toggles between ascending and descending. The entry must
        /// already hold 1 or -1 for the toggle to alternate.
        /// </summary>
        public ListViewItemComparer(int column,frmMain mainform)
        {
            col = column;
            wndMain = mainform;
            Glb.Sorter[col] *= -1;
        }
        public int Compare(object x, object y)
        {
            // A value of 1 sorts ascending by the column's subitem text; any other value swaps the
            // arguments to sort descending. Comparison is by text, so "10" sorts before "9".
            if (Glb.Sorter[col] == 1)
                return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
            else
                return String.Compare(((ListViewItem)y).SubItems[col].Text, ((ListViewItem)x).SubItems[col].Text);
        }

        
    }

    public class MMSender
    {
        private string sMmscUrl = "http://mmsc.myuni.com.cn";
        private string sProxyUrl = "10.0.0.172:80";
        public MMSender()
        { }

        public void SetMMSC(String szUrl)
        {
            sMmscUrl = szUrl;
        }
        public void SetProxy(String szUrl)
        {
            sProxyUrl = szUrl;
        }
        public string   Send(MMessage mm)
        {
            try
            {
                System.Net.WebRequest webreq = System.Net.WebRequest.Create(sMmscUrl);
                System.Net.HttpWebRequest httpreq = (System.Net.HttpWebRequest)webreq;
                webreq.Headers.Clear();
                // An empty proxy string sends directly, without a proxy.
                if (sProxyUrl.Length > 0)
                {
                    webreq.Proxy = new System.Net.WebProxy(sProxyUrl);
                }
                webreq.ContentType = "application/vnd.wap.mms-message";
                httpreq.Accept = "application/vnd.wap.mms-message,text/plain,*/*";
                webreq.Method = "POST";
                httpreq.KeepAlive = false;
                httpreq.UserAgent = "Nokia6681/2.0   (4.00.15)   SymbianOS/8.0   Series60/2.6   Profile/MIDP-2.0   Configuration/CLDC-1.1";
                byte[] data = mm.GetContent();
                // HttpWebRequest needs ContentLength set before the request stream is opened.
                httpreq.ContentLength = data.Length;
                System.IO.Stream reqstream = webreq.GetRequestStream();
                reqstream.Write(data, 0, data.Length);        
                reqstream.Close();                
                // Closing the response, whatever its status, gives its connection back for the next send.
                using (System.Net.WebResponse webresponse = webreq.GetResponse())
                {
                    System.Net.HttpWebResponse httpresponse = (System.Net.HttpWebResponse)webresponse;
                    // Only a 200 reply returns its body, and any other success code returns an
                    // empty string. A failure status makes GetResponse throw, and the catch
                    // rethrows it as a plain Exception with the same message.
                    if (System.Net.HttpStatusCode.OK == httpresponse.StatusCode)
                    {
                        System.IO.Stream respstream = webresponse.GetResponseStream();
                        System.IO.StreamReader sreader = new System.IO.StreamReader(respstream);
                        string sline = sreader.ReadToEnd();
                        return sline;
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return string.Empty;
        }
    }
 
    public  class MainMenuItemDrawing
    {
        public  static void  DrawMenuItem(DrawItemEventArgs e, MenuItem mi)
        {
            
            // HotLight is tested first, so an item that is both hot and selected gets the hover
            // look.
            if((e.State & DrawItemState.HotLight) == DrawItemState.HotLight)
            {
          
                MainMenuItemDrawing.DrawHoverRect(e, mi);
            }
            else if((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                MainMenuItemDrawing.DrawSelectionRect(e, mi);
            }
            else
            {
                // Height minus one keeps the outline's bottom row inside the bounds, since
                // DrawRectangle draws one pixel past the given height.
                Rectangle r = new Rectangle(e.Bounds.X, e.Bounds.Y,
                    e.Bounds.Width, e.Bounds.Height - 1);            
                using (SolidBrush b = new SolidBrush(Glb.MainColor)) e.Graphics.FillRectangle(b, r);
                using (Pen p = new Pen(Glb.MainColor)) e.Graphics.DrawRectangle(p, r);            
            }
         
            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            //draw the text on top of the highlight.
            using (SolidBrush tb = new SolidBrush(Glb.TextColor)) e.Graphics.DrawString(mi.Text,Glb.menuFont, tb, e.Bounds, sf);
            sf.Dispose();
 
        }
 
        private static void DrawHoverRect(DrawItemEventArgs e, MenuItem mi)
        {
            // Moving down one row and shrinking by two keeps the outline inside the item. For
            // example, bounds at Y 0 with height 20 give an outline from row 1 to row 19.
            Rectangle r = new Rectangle(e.Bounds.X, e.Bounds.Y + 1,
               e.Bounds.Width, e.Bounds.Height - 2);
            //fill it with the highlight color.
 
            SolidBrush b = new SolidBrush(Color.LightSteelBlue);
 
 
            e.Graphics.FillRectangle(b, r);
            b.Dispose();
            //draw an outline.
            e.Graphics.DrawRectangle(Pens.Black, r);
        }
        private static  void DrawSelectionRect(DrawItemEventArgs e, MenuItem mi)
        {
            Rectangle r = new Rectangle(e.Bounds.X, e.Bounds.Y + 1,
                 e.Bounds.Width, e.Bounds.Height - 2);
 
 
            SolidBrush b = new SolidBrush(Color.LightGray);
 
            e.Graphics.FillRectangle(b, r);
            b.Dispose();
            e.Graphics.DrawRectangle(Pens.Black, r);
        }
    }
} 
