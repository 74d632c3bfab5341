/*
 * Unit tests for ClientUtil helpers: log files, the default-valued dictionary, the
 * dictionary-to-XML round trip, formula evaluation, CSV quoting, the licence check, and Excel
 * export and import. Each test works on its own values or its own files; the Excel test sits in a
 * second class of the same namespace.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using ClientUtil;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using Xunit;

namespace PlatingTests
{
    public class ClientUtilTests
    {
        [Fact]
        public void LogFactoryWritesNamedLogFileOnceStarted()
        {
            // The log file is deleted first, so the text read later comes only from this run.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "utiltest.log");
            File.Delete(file);
            PlatingLog log = LogFactory.GetLog("utiltest", "T");
            // Written before StartLog binds this log to a file, so it must not appear in the file.
            log.Debug("before start");
            LogFactory.StartLog("utiltest", "utiltest.log");
            bool once = false;
            // Both calls share one flag: the first is expected to write and set it, and the second
            // then writes nothing, so splitting the text on the message gives exactly two pieces.
            log.DebugOnece("only once", ref once);
            log.DebugOnece("only once", ref once);
            log.Error("failed", new InvalidOperationException("boom"));
            string text = File.ReadAllText(file);
            Assert.DoesNotContain("before start", text);
            Assert.Equal(2, text.Split(new[] { "only once" }, StringSplitOptions.None).Length);
            Assert.Contains("boom", text);
        }

        [Fact]
        public void DictionaryExGivesDefaultForMissingKey()
        {
            var d = new DictionaryEx<string, string>();
            // A missing key gives the default value, null here, instead of throwing; GetStrValue
            // turns it into an empty string, and a second assignment replaces the first.
            Assert.Null(d["none"]);
            Assert.Equal("", d.GetStrValue("none"));
            d["a"] = "1";
            d["a"] = "2";
            Assert.Equal("2", d["a"]);
        }

        [Fact]
        public void DictionaryToXmlReadsBackEverySection()
        {
            var util = new CommUtils();
            var values = new DictionaryEx<string, DictionaryEx<string, object>>();
            values["line"] = new DictionaryEx<string, object> { { "run", true }, { "count", 3 } };
            values["tank"] = new DictionaryEx<string, object> { { "name", "水洗1" } };
            // The values are compared as objects, so the round trip must bring back a bool and an
            // int, not their strings.
            var back = util.XmlToDictionary(util.DictionaryToXml(values).OuterXml);
            Assert.Equal(true, back["line"]["run"]);
            Assert.Equal(3, back["line"]["count"]);
            Assert.Equal("水洗1", back["tank"]["name"]);
        }

        [Fact]
        public void CalcExpressionEvaluatesPartFormula()
        {
            var vars = new Dictionary<string, double> { { "面积", 2.5 }, { "电流密度", 4 } };
            List<string> names;
            double r;
            string err;
            // Full-width brackets and × ÷ are accepted: (2.5 × 4 + 10) ÷ 2 = 10, and the names are
            // listed in the order they first appear.
            Assert.True(CalcExpression.Calculate("（面积×电流密度+10）÷2", vars, out names, out r, out err), err);
            Assert.Equal(10, r, 6);
            Assert.Equal(new[] { "面积", "电流密度" }, names);
            // Stacked operators leave before a looser one, and a negative value is an operand.
            Assert.True(CalcExpression.Calculate("面积-电流密度*2+1", vars, out names, out r, out err), err);
            Assert.Equal(-4.5, r, 6);
            vars["偏差"] = -3;
            // 2.5 − (−3) = 5.5, so the variable's negative value is subtracted as a whole.
            Assert.True(CalcExpression.Calculate("面积-偏差", vars, out names, out r, out err), err);
            Assert.Equal(5.5, r, 6);
            // A leading minus negates the first operand: −4 + 2.5 = −1.5.
            Assert.True(CalcExpression.Calculate("-电流密度+面积", vars, out names, out r, out err), err);
            Assert.Equal(-1.5, r, 6);
            // An unknown name makes Calculate return false and put a message in err.
            Assert.False(CalcExpression.Calculate("面积*未知", vars, out names, out r, out err));
            Assert.NotEmpty(err);
        }

        [Fact]
        public void CsvQuotesCellsWithCommas()
        {
            string file = Path.GetTempFileName();
            var rows = new List<List<string>> { new List<string> { " A01 ", "x,\"y\"" }, new List<string> { "a;b", "5\"" } };
            // The optional arguments are null. Each cell is expected to be trimmed, and a cell
            // with a comma, semicolon or quote is wrapped in quotes with its inner quotes doubled.
            CSV.CreateCSV(new List<string> { "零件", "说明" }, null, rows, null, file, Encoding.UTF8);
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            Assert.Equal("零件,说明", lines[0]);
            Assert.Equal("A01,\"x,\"\"y\"\"\"", lines[1]);
            Assert.Equal("\"a;b\",\"5\"\"\"", lines[2]);
        }

        [Fact]
        public void UnlicensedKeyLeavesProgramUnlicensedWithExitTime()
        {
            // After Init the licence check must have run without granting a licence, and the exit
            // time must lie more than 50 minutes ahead.
            UtilMgr.Init("", "Platting");
            Assert.True(PlatingLicence.HasCheck());
            Assert.False(PlatingLicence.HasLicence);
            Assert.True(PlatingLicence.GetExitTime() > DateTime.Now.AddMinutes(50));
        }
    }
}

namespace PlatingTests
{
    public class ExcelTests
    {
        [Fact]
        public void SimpleExportThenReadExcelGivesSameTitlesAndValues()
        {
            // A fixed name in the temp folder, deleted first so that the export writes a new file.
            string file = Path.Combine(Path.GetTempPath(), "flow_export.xlsx");
            File.Delete(file);
            var format = new SimpleExportFormat();
            format.FieldNames.AddRange(new[] { "trolley", "code", "dropwater" });
            format.FieldRelations["trolley"] = "天车";
            format.FieldRelations["code"] = "步序内容";
            format.FieldRelations["dropwater"] = "滴水时间";
            // Marking code as a string column keeps "001" as text when it is read back.
            format.ColTypes["code"] = ExcelDataType.String;
            var rows = new List<Dictionary<string, object>> {
                new Dictionary<string, object> { { "trolley", "T1" }, { "code", "001" }, { "dropwater", 12 } },
                new Dictionary<string, object> { { "trolley", "T2" }, { "code", "1-提钯" }, { "dropwater", 5 } } };
            ExcelFunction.SimpleExport(file, "天车流程", rows, format);

            string err;
            var fields = new DictionaryEx<string, string> { { "天车", "Trolley" }, { "步序内容", "Code" }, { "滴水时间", "DropWater" } };
            // ReadExcel maps each sheet title to a field name through fields, and the rows come
            // back in sheet order.
            var read = ExcelFunction.ReadExcel(file, fields, new string[] { "Trolley" }, true, out err);
            Assert.True(read != null, err);
            Assert.Equal(2, read.Count);
            Assert.Equal("001", read[0]["Code"].ToString());
            Assert.Equal("T2", read[1]["Trolley"].ToString());
            // The number is converted before the comparison, so any numeric type read back for it
            // passes.
            Assert.Equal(5.0, Convert.ToDouble(read[1]["DropWater"]));

            // A title missing from the sheet makes ReadExcel return null and name that title in
            // err.
            fields["不存在"] = "X";
            Assert.Null(ExcelFunction.ReadExcel(file, fields, new string[0], true, out err));
            Assert.Contains("不存在", err);
        }
    }
}
