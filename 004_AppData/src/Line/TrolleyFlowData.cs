/*
 * Defines trolley process flows and their step codes. TrolleyFlowMgr reads the step count and
 * move-target tanks from an XML node, then LoadFromDB loads every flow, grouping its step rows
 * into one TrolleyStep per trolley. Each step is a four-digit code that TrolleyStepItem.SetCode
 * parses into an action type and a target (bar flag, move tank or trolley to wait for); CreateCode
 * rebuilds the code from those fields. TrolleyFlow checks its steps for parse errors and writes or
 * deletes its rows. Init has to run before codes starting with 3 are parsed, because those look up
 * MoveTankDict; both loading and parsing also index into DevMgr.Trolley.Devs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ClientUtil.LogUtil;
using ClientUtil.Comm;
using AppData.Dev;
using System.Data;
using AppComm.DB;

namespace AppData.Line
{
    public class TrolleyFlowMgr
    {
        /// <summary>
        /// Overridden by the "stepcount" attribute; TrolleyFlow.Init creates this many blank steps
        /// for each trolley.
        /// </summary>
        public static int StepCount = 100;
        public static DictionaryEx<int, FlowMoveTankConfig> MoveTankDict = new DictionaryEx<int, FlowMoveTankConfig>();
        public static List<FlowMoveTankConfig> MoveTanks = new List<FlowMoveTankConfig>();
        public static List<TrolleyFlow> Flows = new List<TrolleyFlow>();
        public static DictionaryEx<int, TrolleyFlow> FlowDict = new DictionaryEx<int, TrolleyFlow>();

        public static void Init(XmlNode cfgRoot)
        {
            StepCount = CommUtils.GetIntNodeAttr(cfgRoot, "stepcount", 100);

            MoveTanks.Clear();
            foreach (XmlNode node in cfgRoot.SelectNodes("movetanks/item"))
            {
                FlowMoveTankConfig mc = new FlowMoveTankConfig();
                mc.Index = CommUtils.GetIntNodeAttr(node, "index");
                mc.Title = CommUtils.GetNodeAttr(node, "name");
                mc.TankID = CommUtils.GetIntNodeAttr(node, "tankid");
                // Resolves the tank through LineMgr, so tanks need to be loaded before Init.
                mc.Tank = LineMgr.GetTank(mc.TankID);
                // Keyed by the index attribute, so a duplicate index replaces the dictionary entry
                // while MoveTanks keeps both items.
                TrolleyFlowMgr.MoveTankDict[mc.Index] = mc;
                TrolleyFlowMgr.MoveTanks.Add(mc);
            }
        }

        public static void LoadFromDB()
        {
            DataTable dt = LocalDB.CfgDB.Query("select * from TFlow_TrolleyInfo order by FlowID");
            Flows.Clear();
            FlowDict.Clear();

            foreach (DataRow dr in dt.Rows)
            {
                TrolleyFlow f = new TrolleyFlow();
                f.FlowID = CommUtils.GetIntField(dr, "FlowID", 0);
                f.Name = dr["FlowName"].ToString();
                f.Desc = dr["FlowDesc"].ToString();
                // Ordering by Trolley and then StepIndex keeps each trolley's rows together, which
                // the grouping below depends on.
                DataTable dt1 = LocalDB.CfgDB.Query("select * from TFlow_TrolleyStep where FlowID=:1 order by Trolley,StepIndex", f.FlowID);
                TrolleyStep lastStep = null;
                foreach (DataRow dr1 in dt1.Rows)
                {
                    int tid = CommUtils.GetIntField(dr1, "Trolley", 0);
                    // A change of trolley number starts a new group: rows for trolleys 1, 1, 2
                    // produce two TrolleyStep entries.
                    if (lastStep == null || tid != lastStep.Trolley.Index)
                    {
                        //切换天车了
                        TrolleyDev td = null; lastStep = null;
                        // Trolley numbers are 1-based positions in Devs. An out-of-range number
                        // leaves lastStep null, so that trolley's rows are skipped by the continue
                        // below.
                        if (tid > 0 && tid <= DevMgr.Trolley.Devs.Count)
                        {
                            td = DevMgr.Trolley.Devs[tid - 1] as TrolleyDev;
                            lastStep = new TrolleyStep();
                            lastStep.Trolley = td;
                            f.Trolleys.Add(lastStep);
                        }
                    }
                    if (lastStep == null)
                    {
                        continue;
                    }

                    TrolleyStepItem item = new TrolleyStepItem(lastStep.Trolley);
                    item.Seq = CommUtils.GetIntField(dr1, "StepIndex", 0);
                    String code = dr1["StepCode"].ToString();
                    // Stored codes go through SetCode, so an invalid stored code leaves Error set
                    // on the item, and CheckValide later reports it.
                    item.SetCode(code);
                    item.DropWaterTime = CommUtils.GetIntField(dr1, "DropWater", 0);
                    lastStep.Steps.Add(item);
                }
                Flows.Add(f);
                FlowDict[f.FlowID] = f;
            }
        }
    }

    /// <summary>
    /// 天车流程里横移过去的目标槽位
    /// </summary>
    public class FlowMoveTankConfig
    {
        public int Index;
        public string Title;
        public int TankID;
        public TankData Tank;

        public override string ToString()
        {
            return String.Format("{0}-{1}", Index, Title);
        }
    }

    /// <summary>
    /// 天车工艺流程
    /// </summary>
    public class TrolleyFlow
    {
        public int FlowID;
        public string Name;
        public string Desc;

        public List<TrolleyStep> Trolleys = new List<TrolleyStep>();

        /// <summary>
        /// Builds a blank flow with one TrolleyStep per trolley device, each holding StepCount
        /// empty steps numbered from 1.
        /// </summary>
        public void Init()
        {
            Trolleys.Clear();
            foreach (AppData.Dev.TrolleyDev t in DevMgr.Trolley.Devs)
            {
                TrolleyStep s = new TrolleyStep();
                s.Trolley = t;
                for (int i = 0; i < TrolleyFlowMgr.StepCount; i++)
                {
                    TrolleyStepItem step = new TrolleyStepItem(t);
                    step.Seq = i + 1;
                    s.Steps.Add(step);
                }//end for(int i=0;i<StepCount;i++)
                Trolleys.Add(s);
            }//end foreach(AppData.Dev.TrolleyDev t in DevMgr.Trolley.Devs)
        }

        /// <summary>
        /// Adds one line per step that has Error set, naming the trolley and step number; returns
        /// true only when no step is in error.
        /// </summary>
        public bool CheckValide(out string ErrMsg)
        {
            ErrMsg = "";
            foreach (TrolleyStep t in Trolleys)
            {
                foreach (TrolleyStepItem s in t.Steps)
                {
                    if (s.Error)
                    {
                        ErrMsg += string.Format("[{0}]步序{1}异常:{2}\n", s.Trolley.Title, s.Seq, s.ErrMsg);
                    }
                }
            }
            return String.IsNullOrEmpty(ErrMsg);
        }

        /// <summary>
        /// Saves with update-then-insert. For an existing flow it rewrites the header and every
        /// step; for a new flow it first takes the next FlowID. Returns true in every case.
        /// </summary>
        public bool SaveToDB()
        {
            string sql = "";
            if (FlowID>0)
            {
                sql = "delete from TFlow_TrolleyStep where FlowID=:1 and Trolley>:2";
                // Removes step rows whose Trolley number is above the current trolley count: with
                // 2 trolleys, rows for trolley 3 are deleted.
                LocalDB.CfgDB.Update(sql, FlowID, Trolleys.Count);
                sql = "update TFlow_TrolleyInfo set FlowName=:1,FlowDesc=:2,LastTime=:3 where FlowID=:4";
                // A flow made for a program (FlowID = the program's index) has no row yet.
                if (LocalDB.CfgDB.Update(sql, Name, Desc, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),FlowID) == 0)
                    LocalDB.CfgDB.Update("insert into TFlow_TrolleyInfo(FlowID,FlowName,FlowDesc,LastTime) values (:1,:2,:3,:4)",
                        FlowID, Name, Desc, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }//end if (FlowID>0)
            else
            {
                DataTable dt = LocalDB.CfgDB.Query("select max(FlowID) as F from TFlow_TrolleyInfo");
                // Next ID is the highest stored FlowID plus one (highest 7 gives 8). It is kept on
                // this object, so the step rows below and any later save use it.
                FlowID = CommUtils.GetIntField(dt.Rows[0], "F", 0) + 1;
                sql = "insert into TFlow_TrolleyInfo(FlowID,FlowName,FlowDesc,LastTime) values (:1,:2,:3,:4)";
                LocalDB.CfgDB.Update(sql, FlowID, Name, Desc, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }//end if (FlowID>0)else
            foreach (TrolleyStep t in Trolleys)
            {
                foreach (TrolleyStepItem s in t.Steps)
                {
                    sql = "update TFlow_TrolleyStep set StepCode=:1,StepDesc=:2,DropWater=:3 where FlowID=:4 and Trolley=:5 and StepIndex=:6";
                    // A zero count from the update means no row exists for this FlowID, Trolley
                    // and StepIndex, so the step is inserted instead.
                    if (LocalDB.CfgDB.Update(sql, s.Code, s.CodeDesc, s.DropWaterTime, this.FlowID, s.Trolley.Index, s.Seq) == 0)
                    {
                        sql = "insert into TFlow_TrolleyStep(FlowID,Trolley,StepIndex,StepCode,StepDesc,DropWater) values (:1,:2,:3,:4,:5,:6)";
                        LocalDB.CfgDB.Update(sql, this.FlowID, s.Trolley.Index, s.Seq, s.Code, s.CodeDesc, s.DropWaterTime);
                    }//end if (LocalDB.CfgDB.Update(sql,...)==0)
                }//end foreach (TrolleyStepItem s in t.Steps)
            }//end foreach (TrolleyStep t in Trolleys)
            return true;
        }

        public bool DeleteFromDB()
        {
            // FlowID 0 means the flow was never saved, so there is nothing to delete.
            if (this.FlowID == 0) return true;
            string sql = "";
            // Step rows are deleted first, then the flow's header row.
            sql = "delete from TFlow_TrolleyStep where FlowID=:1";
            LocalDB.CfgDB.Update(sql, FlowID, Trolleys.Count);
            sql = "delete from TFlow_TrolleyInfo where FlowID=:1";
            LocalDB.CfgDB.Update(sql, FlowID, Trolleys.Count);
            return true;
        }
    }

    /// <summary>
    /// 单个天车流程信息
    /// </summary>
    public class TrolleyStep
    {
        public TrolleyDev Trolley;
        public int StartIndex;
        public List<TrolleyStepItem> Steps = new List<TrolleyStepItem>();
    }

    /// <summary>
    /// 单步骤信息
    /// </summary>
    public class TrolleyStepItem
    {
        /// <summary>
        /// CreateCode writes this value's integer as the code's first digit, so it must match the
        /// digit that SetCode maps to each action.
        /// </summary>
        public StepActionType ActionType = StepActionType.None;

        public char ABBarFlag = '0';//0-没钯 8-A钯 9-B钯
        /// <summary>
        /// 操作步骤序号
        /// </summary>
        public int Seq;
        /// <summary>
        /// 横移时的槽位序号
        /// </summary>
        public int MoveTankIndex;
        /// <summary>
        /// 横移时的槽位
        /// </summary>
        public FlowMoveTankConfig MoveTank;
        /// <summary>
        /// 闪车时需要等待的天车序号
        /// </summary>
        public int WaitTrolleyIndex;
        /// <summary>
        /// 闪车时需要等待的天车
        /// </summary>
        public TrolleyDev WaitTrolley;
        /// <summary>
        /// 滴水时间
        /// </summary>
        public int DropWaterTime;
        private TrolleyDev _Trolley;
        public TrolleyDev Trolley { get { return _Trolley; } }
        /// <summary>
        /// 执行步骤后的动作描述
        /// </summary>
        public string CodeDesc = "";
        private string _Code;
        /// <summary>
        /// 执行步骤后的动作代码
        /// </summary>
        public string Code { get { return _Code; } }
        /// <summary>
        /// 错误
        /// </summary>
        public bool Error = false;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg = "";

        /// <summary>
        /// Holds the text as entered, even when it is invalid, while Code only changes when a code
        /// is accepted.
        /// </summary>
        public string EditCode = "";

        public TrolleyStepItem(TrolleyDev trolley)
        {
            _Trolley = trolley;
        }

        /// <summary>
        /// Parses a four-digit code whose first digit selects the action. For example, "1800" lifts
        /// bar A, "2000" puts down with no bar flag, "3012" moves to move-tank index 12, and "4200"
        /// waits for trolley 2. On any error, Code keeps its previous value, but fields set before
        /// the failed check (such as ActionType and ABBarFlag) keep their new values.
        /// </summary>
        public void SetCode(string code)
        {
            ErrMsg = "";
            EditCode = code;
            // An empty or null code clears the step to None with no error.
            if (String.IsNullOrEmpty(code))
            {
                ActionType = StepActionType.None;
                _Code = code;
                Error = false;
                return;
            }

            int v;
            // Anything other than exactly four characters that parse as an int is rejected before
            // the switch; a parseable form such as "-123" reaches the default branch.
            if (code.Length != 4 || !int.TryParse(code, out v))
            {
                ErrMsg = String.Format("[{0}]:动作内容必须是4位的数字", code);
                Error = true;
                return;
            }
            switch (code[0])
            {
                case '1':
                    ActionType = StepActionType.Up;
                    ABBarFlag = code[1];
                    if (ABBarFlag != '0' && ABBarFlag != '8' && ABBarFlag != '9')
                    {
                        ErrMsg = String.Format("[{0}]:不识别的钯位标志[{1}]", code, ABBarFlag);
                        Error = true;
                        return;
                    }
                    // The last two digits of a lift code must be 00.
                    if (code.Substring(2) != "00")
                    {
                        ErrMsg = String.Format("[{0}]:提钯后两位需要是[{1}]", code, "00");
                        Error = true;
                        return;
                    }
                    // Flag 8 gives A, flag 9 gives B, and flag 0 gives no letter.
                    CodeDesc = String.Format("提{0}钯", (ABBarFlag == '8' ? "A" : (ABBarFlag == '9' ? "B" : "")));
                    break;
                case '2':
                    ActionType = StepActionType.Down;
                    ABBarFlag = code[1];
                    if (ABBarFlag != '0' && ABBarFlag != '8' && ABBarFlag != '9')
                    {
                        ErrMsg = String.Format("[{0}]:不识别的钯位标志[{1}]", code, ABBarFlag);
                        Error = true;
                        return;
                    }
                    if (code.Substring(2) != "00")
                    {
                        ErrMsg = String.Format("[{0}]:放钯后两位需要是[{1}]", code, "00");
                        Error = true;
                        return;
                    }
                    CodeDesc = String.Format("放{0}钯", (ABBarFlag == '8' ? "A" : (ABBarFlag == '9' ? "B" : "")));
                    break;
                case '3':
                    ActionType = StepActionType.Move;
                    if (code.Substring(0, 2) != "30")
                    {
                        ErrMsg = String.Format("[{0}]:前两位需要是[{1}]", code, "30");
                        Error = true;
                        return;
                    }
                    // Digits three and four are the move-tank index, so "3012" gives 12.
                    MoveTankIndex = int.Parse(code.Substring(2));
                    // Looks up the tank filled in by TrolleyFlowMgr.Init; a null result is
                    // reported as a wrong tank index.
                    MoveTank = TrolleyFlowMgr.MoveTankDict[MoveTankIndex];
                    if (MoveTank == null)
                    {
                        ErrMsg = String.Format("[{0}]:错误的槽位序号[{1}]", code, code.Substring(2));
                        Error = true;
                        return;
                    }
                    CodeDesc = String.Format("横移到[{0}]", MoveTank.ToString());
                    break;
                case '4':
                    ActionType = StepActionType.Wait;
                    // The second digit is the 1-based trolley number to wait for.
                    WaitTrolleyIndex = int.Parse(code[1].ToString());
                    if (WaitTrolleyIndex < 1 || WaitTrolleyIndex > DevMgr.Trolley.Devs.Count)
                    {
                        ErrMsg = String.Format("[{0}]:错误的天车序号[{1}]", code, WaitTrolleyIndex);
                        Error = true;
                        return;
                    }
                    // The trolley is resolved before the last two digits are checked.
                    WaitTrolley = DevMgr.Trolley.Devs[WaitTrolleyIndex - 1] as TrolleyDev;
                    if (code.Substring(2) != "00")
                    {
                        ErrMsg = String.Format("[{0}]:闪车后两位需要是[{1}]", code, "00");
                        Error = true;
                        return;
                    }
                    CodeDesc = String.Format("闪车:{0}", WaitTrolley.ToString());
                    break;
                default:
                    ErrMsg = String.Format("[{0}]不识别的动作类型[{1}]", code, code[0]);
                    Error = true;
                    CodeDesc = "";
                    return;
            }//end switch (code[0])
            // Only a code that passes every check for its action type reaches this point.
            _Code = code;
            Error = false;
        }

        /// <summary>
        /// Rebuilds the code from the parsed fields: Move with index 7 gives "3" + "0" + "07" =
        /// "3007", Wait on trolley 2 gives "4200", and None gives "0000". CodeDesc is not
        /// recomputed here.
        /// </summary>
        public void CreateCode()
        {
            string rstr = ((int)this.ActionType).ToString();
            switch (ActionType)
            {
                case StepActionType.Up:
                case StepActionType.Down:
                    rstr += this.ABBarFlag + "00";
                    break;
                case StepActionType.Move:
                    // PadLeft keeps the code at four digits for indexes below 10.
                    rstr += "0" + this.MoveTankIndex.ToString().PadLeft(2, '0');
                    break;
                case StepActionType.Wait:
                    rstr += this.WaitTrolleyIndex.ToString() + "00";
                    break;
                default:
                    rstr = "0000";
                    break;
            }
            _Code = rstr;
            Error = false;
            EditCode = "";
        }
    }
}
