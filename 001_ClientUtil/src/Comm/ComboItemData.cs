/*
 * Pairs a display text with a value and an optional tag; ToString returns the text, so a list
 * control shows it.
 */
namespace ClientUtil.Comm
{
    public class ComboItemData
    {
        public string Text;
        public object Value;
        public object Tag;
        public ComboItemData(string txt, object val)
        {
            Text = txt;
            Value = val;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
