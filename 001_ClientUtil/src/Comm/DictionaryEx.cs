using System.Collections.Generic;

namespace ClientUtil.Comm
{
    /// <summary>
    /// 字典：取不存在的键时返回默认值(引用类型为null)，赋值时添加或替换
    /// </summary>
    public class DictionaryEx<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get
            {
                TValue v;
                return TryGetValue(key, out v) ? v : default(TValue);
            }
            set { base[key] = value; }
        }

        /// <summary>
        /// 取值的字符串形式，不存在时为""
        /// </summary>
        public string GetStrValue(TKey key)
        {
            object v = this[key];
            return v == null ? "" : v.ToString();
        }
    }
}
