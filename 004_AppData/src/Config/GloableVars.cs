/*
 * Holds process-wide named values for display; SetVariable and GetVariable share one lock, so
 * calls from different threads never touch the dictionary at the same time.
 */
using ClientUtil.Comm;

namespace AppData.Config
{
    public class GloableVars
    {
        public const string VarName_CurrProgram = "currprogram";
        public const string VarName_ConfigPeriodTime = "configprogtime";
        public const string VarName_ActualPeriodTime = "actualprogtime";

        static object varLock = new object();
        static DictionaryEx<string, object> _Variables = new DictionaryEx<string, object>();

        public static void SetVariable(string name, object value)
        {
            if (string.IsNullOrEmpty(name))
                return;
            lock (varLock)
            {
                _Variables[name] = value;
            }
        }

        public static object GetVariable(string name)
        {
            // A null or empty name yields an empty string, and SetVariable ignores such names.
            if (string.IsNullOrEmpty(name))
                return "";
            lock (varLock)
            {
                return _Variables[name];
            }
        }
    }
}
