// BizStub: a stand-in for the business server that ClientUtil.Tcp (TCPClient, ClientMgr, ClientMgrEx) talks to,
// for development and tests. It speaks the client's LDC frames on 127.0.0.1: 'L' 'D' 'C' <method> + uint32 length
// (little-endian), then the body. It runs no business logic: it answers from what it is sent and the files it holds.
//   1 Cmd        <req> -> <resp> OK, the message naming the command, entity and args, the request's xml sent back
//   2 DataSetCmd <req> -> DataSet XML: a table named after the command, a row per "key=value" in the args
//   3 File       <req> -> the bytes of the stored file named by <id> (length 0 when there is none)
//   4 RecvFile   "cmd;count;total;name,len,file;...args" + bytes -> the files stored under the command's folder
//                (cim/6/attachment/put stores in cim/6/attachment), <resp> OK naming them
// Run: mono BizStub.exe [port=0: any free one] [folder=files]; prints the port it listens on; kill ends it.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace BizStub
{
    internal static class Program
    {
        static string root;

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            root = Path.GetFullPath(args.Length > 1 ? args[1] : "files");
            Directory.CreateDirectory(root);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine(((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream s = client.GetStream();
                    byte[] head = Read(s, 8);
                    if (head[0] != 'L' || head[1] != 'D' || head[2] != 'C') return;
                    byte method = head[3];
                    string body = Encoding.UTF8.GetString(Read(s, (int)BitConverter.ToUInt32(head, 4)));
                    byte[] reply;
                    if (method == 4) reply = Encoding.UTF8.GetBytes(Store(body, s));
                    else
                    {
                        XmlDocument req = new XmlDocument();
                        req.LoadXml(body);
                        string cmd = req.SelectSingleNode("/req/cmd").InnerText;
                        string id = req.SelectSingleNode("/req/id").InnerText;
                        string args = req.SelectSingleNode("/req/args").InnerText;
                        if (method == 1)
                            reply = Encoding.UTF8.GetBytes(Resp(string.Format("{0} {1}: {2}", cmd, id, args), req.SelectSingleNode("/req/xml").InnerXml));
                        else if (method == 2)
                            reply = Encoding.UTF8.GetBytes(Table(cmd, args));
                        else
                        {
                            string file = Path.Combine(root, id);
                            reply = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                        }
                    }
                    s.Write(new byte[] { (byte)'L', (byte)'D', (byte)'C', method }, 0, 4);
                    s.Write(BitConverter.GetBytes((uint)reply.Length), 0, 4);
                    s.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }

        static byte[] Read(NetworkStream s, int n)
        {
            byte[] buf = new byte[n];
            for (int off = 0, r; off < n; off += r)
                if ((r = s.Read(buf, off, n - off)) == 0) throw new IOException("closed");
            return buf;
        }

        static string Resp(string msg, string xml)
        {
            return string.Format("<resp><rc>OK</rc><ec>OK</ec><msg><![CDATA[{0}]]></msg><xml>{1}</xml></resp>", msg, xml);
        }

        /// <summary>A table named after the command: one row per key=value in the args.</summary>
        static string Table(string cmd, string args)
        {
            DataTable t = new DataTable(cmd);
            t.Columns.Add("name");
            t.Columns.Add("value");
            foreach (string pair in args.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                t.Rows.Add(i < 0 ? pair : pair.Substring(0, i), i < 0 ? "" : pair.Substring(i + 1));
            }
            DataSet ds = new DataSet("resp");
            ds.Tables.Add(t);
            StringWriter w = new StringWriter();
            ds.WriteXml(w, XmlWriteMode.WriteSchema);
            return w.ToString();
        }

        /// <summary>Upload: "cmd;count;total;name,len,file;..." then the files' bytes back to back.</summary>
        static string Store(string head, NetworkStream s)
        {
            string[] parts = head.Split(';');
            int dirEnd = parts[0].LastIndexOf('/');
            string rel = dirEnd < 0 ? "" : parts[0].Substring(0, dirEnd);
            string dir = Path.Combine(root, rel);
            Directory.CreateDirectory(dir);
            int count = int.Parse(parts[1]);
            StringBuilder stored = new StringBuilder();
            for (int k = 0; k < count; k++)
            {
                string[] f = parts[3 + k].Split(',');
                string name = Path.GetFileName(f[2].Replace('\\', '/'));
                File.WriteAllBytes(Path.Combine(dir, name), Read(s, int.Parse(f[1])));
                stored.Append(stored.Length > 0 ? ";" : "").Append(Path.Combine(rel, name));
            }
            return Resp(stored.ToString(), "");
        }
    }
}
