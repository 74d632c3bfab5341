/*
 * Maps a PrinterType to a new, unconfigured printer; the caller then passes its settings to
 * ParseParam, connects, prints and closes it.
 */
namespace ClientUtil.Printer
{
    /// <summary>
    /// 打印机生成工厂
    /// </summary>
    public class PrinterFactory
    {
        /// <summary>
        /// 创建打印机
        /// </summary>
        public static Printer Create(Printer.PrinterType t)
        {
            switch (t)
            {
                case Printer.PrinterType.Com:
                    return new ComPrinter();
                case Printer.PrinterType.Ethernet:
                    // Ethernet builds EthPrinter2, not EthPrinter.
                    return new EthPrinter2();
                case Printer.PrinterType.File:
                    return new FilePrinter();
                case Printer.PrinterType.LPT:
                    return new LPTPrinter();
                case Printer.PrinterType.Spooler:
                    return new SpoolerPrinter();
                default:
                    // Any value outside the five named members yields null, so callers must check
                    // the result.
                    return null;
            }
        }
    }

}
