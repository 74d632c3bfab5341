/*
 * Calls ClientUtil and AppComm library code directly: printers writing to a file and a TCP peer,
 * the Biz client against a BizStub child process, folder zipping, VCP packs, script compiling,
 * string variable filling, header and bit helpers, language switching, message windows and a MySQL
 * query. Each test gets its own temporary folders from NewDir, so no two tests share files. The
 * Biz test owns the child process and the ClientMgr connection and tears both down in finally
 * before it checks the unreachable case. LangMgr keeps its current language in static state, which
 * the language test sets back to ch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppComm.Comm;
using AppComm.Frm;
using ClientUtil.Comm;
using ClientUtil.Frm;
using ClientUtil.Printer;
using ClientUtil.Tcp;
using Xunit;

namespace PlatingTests
{
    /// <summary>
    /// The library jobs ClientUtil/AppComm offer a caller, though the program itself calls none of them.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Builds a fresh empty folder under the temp path. The GUID in N format (32 hex digits, no
        /// dashes) keeps each call apart from other tests and earlier runs.
        /// </summary>
        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "libtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void PrinterFactoryPrintsToFileAndTcpPeer()
        {
            // The File printer takes its target path as the parameter and must connect before it
            // prints. The text comes back exactly, CRLF included, in UTF-8.
            string file = Path.Combine(NewDir(), "label.txt");
            Printer fp = PrinterFactory.Create(Printer.PrinterType.File);
            Assert.True(fp.ParseParam(file) && fp.Connect());
            Assert.True(fp.DoPrint("料号 A01\r\n", Encoding.UTF8));
            Assert.Equal("料号 A01\r\n", File.ReadAllText(file));

            // Port 0 lets the system pick a free loopback port, which is read back from
            // LocalEndpoint for the printer parameter.
            var peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            // ReadToEnd returns only after the printer closes its connection. The task finishing
            // within 5 s therefore shows that DoPrint both sent the bytes and closed the socket.
            Task<string> got = Task.Run(() =>
            {
                using (TcpClient c = peer.AcceptTcpClient())
                    return new StreamReader(c.GetStream(), Encoding.ASCII).ReadToEnd();
            });
            Printer eth = PrinterFactory.Create(Printer.PrinterType.Ethernet);
            // The Ethernet printer's parameter is host:port. Connect is never called on it, so
            // DoPrint opens the connection by itself.
            Assert.True(eth.ParseParam("127.0.0.1:" + ((IPEndPoint)peer.LocalEndpoint).Port));
            Assert.True(eth.DoPrint("^XA^FDA01^FS^XZ", Encoding.ASCII));
            Assert.True(got.Wait(5000));
            Assert.Equal("^XA^FDA01^FS^XZ", got.Result);
            peer.Stop();

            // LPT needs kernel32: never opened, a job is refused.
            Printer lpt = PrinterFactory.Create(Printer.PrinterType.LPT);
            // Assert.Throws needs the exact type Exception here, not a subclass, with this
            // message.
            Assert.Equal("Print not connected", Assert.Throws<Exception>(() => lpt.DoPrint("x", Encoding.ASCII)).Message);
        }

        [Fact]
        public void BizClientRunsCommandsAndMovesFilesThroughStandIn()
        {
            // store is the folder the BizStub process keeps files in; uploaded attachments land
            // under it and downloads come from it.
            string store = NewDir();
            string stub = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/BizStub/bin/Debug/net48/BizStub.exe"));
            // The arguments are port 0, so the process picks its own port, and the store folder.
            // Stdout is redirected so the chosen port can be read from its first line.
            Process biz = Process.Start(new ProcessStartInfo("mono", "\"" + stub + "\" 0 \"" + store + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // ClientMgr.Instance is reused when it exists; otherwise a new ClientMgr is made.
            ClientMgr mgr = ClientMgr.Instance ?? new ClientMgr();
            try
            {
                // Blocks until the process prints its port. int.Parse throws if that first line is
                // not a number.
                int port = int.Parse(biz.StandardOutput.ReadLine());
                mgr.Init("127.0.0.1", port);
                mgr.UserId = "admin";
                // The request carries client id, command, key, parameter string and XML body. The
                // assertions below show the command, key and parameters echoed in ReturnMessage
                // and the XML in ReturnXml.
                BizRequest req = mgr.CreateBizRequest("C1", "partinfo", "A01", "qty=5", "<part>A01</part>");
                // The stand-in may still be starting to accept when its port is printed.
                BizResponse r = null;
                // Up to 30 tries, 100 ms apart (about 3 s). The loop stops early only once a
                // response with a ReturnCode arrives.
                for (int i = 0; i < 30 && (r == null || r.ReturnCode == null); i++) { if (i > 0) System.Threading.Thread.Sleep(100); r = mgr.Biz.Run(req.CmdName, req); }
                Assert.Equal("OK", r.ReturnCode);
                Assert.Equal("partinfo A01: qty=5", r.ReturnMessage);
                Assert.Equal("<part>A01</part>", r.ReturnXml);

                // RunDataSet exists on TCPClient, hence the cast. The parameter A01=5;B02=7 comes
                // back as a parts table with one name/value row per pair, in the same order.
                DataSet ds = ((TCPClient)mgr.Biz).RunDataSet("parts", mgr.CreateBizRequest("C1", "parts", "", "A01=5;B02=7", ""));
                Assert.Equal(new[] { "A01=5", "B02=7" }, ds.Tables["parts"].Rows.Cast<DataRow>().Select(x => x["name"] + "=" + x["value"]));

                // The server is registered as Biz but later called as biz, so names are matched
                // regardless of case. The unregistered name other gives ServerIsNotExist further
                // down.
                ClientMgrEx.InitTCPServer("Biz", "127.0.0.1", port);
                string local = Path.Combine(NewDir(), "flow.xml");
                File.WriteAllText(local, "<flow>铜镍</flow>");
                var files = new DictionaryEx<string, string>();
                files["flow"] = local;
                // The command path cim/6/attachment/put stores the file as
                // cim/6/attachment/flow.xml inside the store folder, with its UTF-8 content
                // unchanged.
                BizResponse up = ClientMgrEx.SendFileToRemote("biz", "cim/6/attachment/put", files, null, null);
                Assert.Equal("OK", up.ReturnCode);
                Assert.Equal("<flow>铜镍</flow>", File.ReadAllText(Path.Combine(store, "cim/6/attachment/flow.xml")));
                string back = local + ".back";
                // GetFileFromRemote copies the remote file to back and reports the outcome in
                // ErrorCode. A missing remote file gives NOK instead of an exception.
                Assert.Equal("OK", ClientMgrEx.GetFileFromRemote("biz", "C1", "cim/6/attachment/flow.xml", back, "admin").ErrorCode);
                Assert.Equal("<flow>铜镍</flow>", File.ReadAllText(back));

                Assert.Equal(BizResponses.NOK, ClientMgrEx.GetFileFromRemote("biz", "C1", "cim/none.xml", back, "admin").ErrorCode);
                Assert.Equal(BizResponses.ServerIsNotExist, ClientMgrEx.RunCmd("other", "C1", "partinfo", "", "", "").ErrorCode);
            }
            finally
            {
                // Uninit and Kill run even when an assertion fails, so neither the client
                // connection nor the process outlives the test.
                mgr.Uninit();
                biz.Kill();
                biz.WaitForExit();
            }
            // With the process gone, the registered name now gives ServerUnreachable, which is
            // kept apart from ServerIsNotExist for an unknown name.
            Assert.Equal(BizResponses.ServerUnreachable, ClientMgrEx.RunCmd("biz", "C1", "partinfo", "", "", "").ErrorCode);
        }

        [Fact]
        public void ZipPacksAndUnpacksFolder()
        {
            // The source folder is named Cfg and holds a nested Sub folder. This checks that the
            // folder name itself becomes the root entry and that subfolders survive.
            string src = Path.Combine(NewDir(), "Cfg");
            Directory.CreateDirectory(Path.Combine(src, "Sub"));
            File.WriteAllText(Path.Combine(src, "a.xml"), "<a/>");
            File.WriteAllText(Path.Combine(src, "Sub", "b.txt"), "镀铜");
            string zip = src + ".zip", outDir = NewDir();
            Assert.True(Zip.ZipDictory(src, zip));
            Zip.UnZip(zip, outDir);
            Assert.Equal("<a/>", File.ReadAllText(Path.Combine(outDir, "Cfg", "a.xml")));
            Assert.Equal("镀铜", File.ReadAllText(Path.Combine(outDir, "Cfg", "Sub", "b.txt")));
            // A source folder that does not exist makes ZipDictory return false rather than throw.
            Assert.False(Zip.ZipDictory(Path.Combine(src, "none"), zip));
        }

        [Fact]
        public void VcpFilePacksAndRestoresEntries()
        {
            string src = NewDir(), pack = Path.Combine(NewDir(), "theme.vcp"), outDir = NewDir();
            // Written with a UTF-8 byte order mark on purpose, so the later check can see the mark
            // dropped.
            File.WriteAllText(Path.Combine(src, "a.xml"), "<tank>镀镍</tank>", new UTF8Encoding(true));
            // A 200000-byte pattern (i*7 mod 251) checks that a large binary entry survives
            // packing byte for byte.
            byte[] big = Enumerable.Range(0, 200000).Select(i => (byte)(i * 7 % 251)).ToArray();
            File.WriteAllBytes(Path.Combine(src, "b.bin"), big);
            Assert.True(VCPFileFunction.EncrypDir(src, pack));
            // ReadFileNames gives bare entry names in no fixed order, hence the sort.
            Assert.Equal(new[] { "a.xml", "b.bin" }, VCPFileFunction.ReadFileNames(pack).OrderBy(n => n));
            // Asking for A.XML restores a.xml, so entry lookup ignores case and the file is
            // written under its stored name.
            Assert.True(VCPFileFunction.RestoreFile(pack, outDir, "A.XML"));
            // The byte order mark is dropped when packing.
            Assert.Equal(Encoding.UTF8.GetBytes("<tank>镀镍</tank>"), File.ReadAllBytes(Path.Combine(outDir, "a.xml")));
            // GetFileStream returns an entry's bytes without writing any file.
            Assert.Equal(big, VCPFileFunction.GetFileStream(pack, "b.bin"));
            // An entry that is not in the pack makes RestoreFile return false.
            Assert.False(VCPFileFunction.RestoreFile(pack, outDir, "c.xml"));
        }

        [Fact]
        public void ScriptHelperCompilesAndRunsSnippet()
        {
            string src = Path.Combine(NewDir(), "calc.cs");
            File.WriteAllText(src, "namespace Snip { public class Calc { public static string Run(int x) { " +
                "return ClientUtil.Comm.StringVariables.Process(\"[n]\", new System.Collections.Generic.Dictionary<string,string> { { \"n\", (2 * x).ToString() } }); } } }");
            // LoadScript compiles the source file and returns the named type. The snippet uses
            // ClientUtil's StringVariables while only System is listed, so the test relies on
            // LoadScript referencing that assembly as well.
            Type t = ScriptHelper.LoadScript("Snip.Calc", null, src, new[] { "System" });
            // Run(21) fills [n] with 2*21, so the string 42 comes back.
            Assert.Equal("42", t.GetMethod("Run").Invoke(null, new object[] { 21 }));
            File.WriteAllText(src, "namespace Snip { public class Bad { int x = ; } }");
            // A compile failure surfaces as a plain Exception whose message carries the compiler's
            // error text.
            Assert.Contains("error", Assert.Throws<Exception>(() => ScriptHelper.LoadScript("Snip.Bad", null, src, new string[0])).Message);
        }

        [Fact]
        public void StringVariablesFillsVariablesAndTimeTags()
        {
            var vars = new Dictionary<string, string> { { "part", "A01" }, { "qty", "12345" } };
            var sys = new Dictionary<string, object> { { StringVariables.VARNAME_DATETIME, new DateTime(2024, 2, 5, 8, 0, 0) } };
            // Traced: [PART,4] finds part regardless of case and left-pads A01 with 0 to 0A01.
            // [qty,-3,3] takes 3 characters starting 3 from the end of 12345, giving 345. [none]
            // is unknown and becomes empty. The date tags read the VARNAME_DATETIME entry of sys,
            // and [DDD] is the day of the year in three digits.
            Assert.Equal("240205-036-0A01-345-", StringVariables.Process("[YY][MM][DD]-[DDD]-[PART,4]-[qty,-3,3]-[none]", vars, sys));
            // The overload that takes a char pads with that character, so width 4 turns A01 into a
            // space followed by A01.
            Assert.Equal(" A01", StringVariables.Process("[part,4]", vars, ' '));
        }

        [Fact]
        public void ByteUtilsMarshalsHeaderDeflatesAndSetsBits()
        {
            byte[] head = TCPHeader.CreateHeader(TCPHeader.Method.Cmd, 0x01020304).ToBytes();
            // The eight bytes are a fixed three-byte prefix, then method byte 1 for Cmd, then
            // 0x01020304 least significant byte first as 4,3,2,1.
            Assert.Equal(new byte[] { 0x4C, 0x44, 0x43, 1, 4, 3, 2, 1 }, head);
            // ToHeader parses the same bytes back, and GetMethod recovers Cmd.
            Assert.Equal(TCPHeader.Method.Cmd, TCPHeader.ToHeader(head).GetMethod());
            byte[] big = Enumerable.Range(0, 100000).Select(i => (byte)(i % 97)).ToArray();
            // 100000 bytes cycling through 0..96 must inflate back identical after compression.
            Assert.Equal(big, ByteUtils.DeCompressData(ByteUtils.CompressData(big)));
            ushort[] words = new ushort[2];
            // Traced with 1-based numbering: word 2, bit 3 is value 4 in words[1], and overall bit
            // 17 is the first bit of the second word, value 1, so words[1] is 5. Bit 33 lies past
            // the 32 bits of two words, so ChangeBit returns false.
            Assert.True(ByteUtils.ChangeBit(words, 2, 3, true));
            Assert.True(ByteUtils.ChangeBit(words, 17, true));
            Assert.Equal(new ushort[] { 0, 5 }, words);
            Assert.False(ByteUtils.ChangeBit(words, 33, true));
        }

        [Fact]
        public void LangMgrRetranslatesFormMenuAndToolbar()
        {
            // Registers both language files by code. The Change calls below translate from the
            // source code given to the target, here from ch to en.
            LangMgr.AddLangFile("ch", "中文", false, "ch.txt");
            LangMgr.AddLangFile("en", "English", false, "en.txt");
            var menu = new MenuStrip();
            var sys = new ToolStripMenuItem("系统");
            sys.DropDownItems.Add(new ToolStripMenuItem("退出"));
            menu.Items.Add(sys);
            var tool = new ToolStrip();
            tool.Items.Add(new ToolStripButton("故障查询"));
            using (var yn = new FormYesNo())
            {
                // The form's caption is translated, and its btnYes and btnNo buttons are then
                // found by name. The menu and toolbar live outside the form, so they are checked
                // after it is disposed.
                LangMgr.ChangeFormLang("en", "ch", yn);
                // With a null source language the menu is still translated, including the nested
                // dropdown item.
                LangMgr.ChangeMenuStripLang("en", null, menu);
                LangMgr.ChangeToolStripLang("en", "ch", tool);
                Assert.Equal("Confirm", yn.Text);
                Assert.Equal(new[] { "Yes", "No" }, new[] { "btnYes", "btnNo" }.Select(n => yn.Controls.Find(n, true)[0].Text));
            }
            Assert.Equal("System", sys.Text);
            Assert.Equal("Exit", sys.DropDownItems[0].Text);
            Assert.Equal("Fault query", tool.Items[0].Text);
            // GetMessage uses CurrLang and returns a text that has no entry unchanged. CurrLang is
            // static, so it is set back to ch for the tests that follow.
            LangMgr.CurrLang = "en";
            Assert.Equal("Notice", LangMgr.GetMessage("提示"));
            Assert.Equal("未译", LangMgr.GetMessage("未译"));
            LangMgr.CurrLang = "ch";
        }

        [Fact]
        public void MessageAndToolWindowsOpen()
        {
            // ShowMessage returns without waiting and leaves a visible FormMsg. Last picks the
            // newest in case other message windows are open.
            LangMgr.ShowMessage("提示", "打印完成");
            FormMsg msg = Application.OpenForms.OfType<FormMsg>().Last();
            Assert.True(msg.Visible);
            Assert.Equal("打印完成", msg.Controls.Find("laContent", true)[0].Text);
            msg.Close();

            using (var tw = new FormToolWnd())
            {
                // ShowWnd takes position, size, title and content, and shows the window; the using
                // block disposes it afterwards.
                tw.ShowWnd(10, 10, 300, 200, "提示", "槽4 镀铜");
                Assert.True(tw.Visible);
                Assert.Equal("槽4 镀铜", tw.Controls.Find("txtContent", true)[0].Text);
            }
        }
    }

    /// <summary>
    /// Being in the line collection, this test never runs alongside the other line tests. It needs
    /// the plating_test MySQL database with an admin row in TSys_User.
    /// </summary>
    [Collection("line")]
    public class LibraryDbTests
    {
        [Fact]
        public void DBHelperQueriesTestDatabaseWithParameters()
        {
            var db = new DBHelper();
            db.RegisterDB(DBHelper.DEFAULT, DBHelper.DBType.MySQL, "server=127.0.0.1;port=3306;user id=plating;password=plating;database=plating_test;charset=utf8mb4");
            // @1 is bound to the first extra argument, admin.
            DataTable t = db.Query("select UserName from TSys_User where UserID = @1", "admin");
            Assert.Equal("管理员", t.Rows.Cast<DataRow>().Single()[0]);
            // An unregistered name reports DBType.None, but QueryEx on that name fails with
            // NullReferenceException.
            Assert.Equal(DBHelper.DBType.None, db.GetDBType("other"));
            Assert.Throws<NullReferenceException>(() => db.QueryEx("other", "select 1"));
        }
    }
}
