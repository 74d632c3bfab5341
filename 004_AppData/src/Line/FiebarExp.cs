/*
 * Derives from BaseExp and adds no fields or behavior of its own.
 */
namespace AppData.Line
{
    /*菲巴标注异常,可以有多个异常
     */
    public class FiebarExp : BaseExp
    {
        public FiebarExp()
        {

        }
    }
}
