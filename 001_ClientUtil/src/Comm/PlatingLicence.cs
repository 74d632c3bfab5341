/*
 * Decides whether the application runs licensed and, if not, ends the process after one hour. A
 * licence comes either from an authorization code checked by CheckAuthCode or from an encrypted
 * licence file read by CheckFileLicence. Both compare against the processor IDs from GetCPUID and
 * set the shared static _Licence flag. _hasCheck records that a check has run, so later calls
 * return early unless CheckAuthCode is forced. When no licence is found, a one-shot timer calls
 * theout, which logs and exits, and ExitTime records when that will happen.
 */
using System;
using System.Text;
using System.IO;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Xml;
using ClientUtil.LogUtil;
using System.Security.Policy;

namespace ClientUtil.Comm
{
    public class PlatingLicence
    {
        /// <summary>
        /// Grace period in seconds, 3600 or one hour; the timers multiply it by 1000 to get
        /// 3,600,000 ms.
        /// </summary>
        public const int UnlicenceTime = 60 * 60;
        
        /// <summary>
        /// ÊÇ·ñÓÐÓ¦ÓÃÐí¿ÉÖ¤
        /// </summary>
        /// <returns>true-ÓÐÐí¿ÉÖ¤£¬false-Ã»ÓÐÐí¿ÉÖ¤</returns>
        static bool _Licence = false;
        /// <summary>
        /// Holds the latest check result; it stays false until CheckAuthCode or CheckCPUc sets it.
        /// </summary>
        public static bool HasLicence
        {
            get
            {
                return _Licence;
            }
        }

        /// <summary>
        /// Set at the end of either check, whether or not a licence was found. It makes
        /// CheckFileLicence run only once and lets CheckAuthCode run again only with forceCheck.
        /// </summary>
        static bool _hasCheck = false;

        public static bool HasCheck()
        {
            return _hasCheck;
        }

        public static string LicenceFile = "client.licence";

        /// <summary>
        /// ÍË³öÊ±¼ä
        /// </summary>
        static DateTime ExitTime = DateTime.Now;
        /// <summary>
        /// Returns when the unlicensed process will exit; before any failed check it holds the time
        /// the class was initialized.
        /// </summary>
        public static DateTime GetExitTime()
        {
            return ExitTime;
        }

        /// <summary>
        /// Queries WMI Win32_Processor and joins every ProcessorId with commas, giving "A,B" on a
        /// two-processor machine and an empty string when no instance is returned. Both checks
        /// compare against this whole joined string.
        /// </summary>
        public static string GetCPUID()
        {
            string cpuid = "";
            System.Management.ManagementClass mc = new System.Management.ManagementClass("Win32_Processor");
            System.Management.ManagementObjectCollection moc = mc.GetInstances();
            string cpuids = "";
            foreach (System.Management.ManagementObject mo in moc)
            {
                cpuid = mo.Properties["ProcessorId"].Value.ToString();
                cpuids = string.IsNullOrEmpty(cpuids) ? cpuid.ToString() : cpuids + "," + cpuid.ToString();
            }
            return cpuids;
        }

        /// <summary>
        /// Expects the decrypted licence text to hold a prefix as long as the CPU ID string, then
        /// three decimal digits giving a length, then that many characters of Base64 ciphertext.
        /// With a 16-character CPU ID and "024" at positions 16-18, characters 19-42 are decrypted
        /// and must equal the CPU ID exactly. Short data returns without touching _Licence. A
        /// non-numeric length makes int.Parse throw, which the caller catches.
        /// </summary>
        private static void CheckCPUc(string data)
        {
            string cpuid = GetCPUID();

            if ( data.Length < cpuid.Length + 3 )
                return;

            int length = int.Parse(data.Substring(cpuid.Length, 3));

            if (data.Length < cpuid.Length + 3 + length)
                return;

            if (Decrypto(data.Substring(cpuid.Length + 3, length)) == cpuid)
            {
                _Licence = true;
            }
        }

        /// <summary>
        /// ÅÐ¶ÏÐòÁÐºÅÊÇ·ñºÏ·¨
        /// </summary>
        /// <param name="FeatureCode"></param>
        /// <returns></returns>
        public static bool IsValideCode(string FeatureCode)
        {
            // Only the length is tested. 17 is the size of a GetAuthCode result: six two-character
            // pairs plus five dashes.
            if (FeatureCode.Length != 17) return false;
            return true;
        }

        /// <summary>
        /// Hashes FeatureCode as UTF-8 with MD5 and writes the 16 bytes as 32 upper-case hex
        /// digits. It then picks the pairs starting at 28, 7, 3, 10, 19 and 22 and joins them with
        /// dashes, giving a form such as "AB-CD-EF-01-23-45".
        /// </summary>
        private static string GetAuthCode(string FeatureCode, string key)
        {
            Encoding encoder = Encoding.UTF8;
            byte[] bytes = MD5.Create().ComputeHash(encoder.GetBytes(FeatureCode));
            StringBuilder builder = new StringBuilder();
            for (int n = 0; n < bytes.Length; ++n)
            {
                builder.Append(bytes[n].ToString("x2"));
            }
            string authCode = builder.ToString().ToUpper();
            return string.Format("{0}-{1}-{2}-{3}-{4}-{5}", authCode.Substring(28, 2), authCode.Substring(7, 2), authCode.Substring(3, 2), authCode.Substring(10, 2), authCode.Substring(19, 2), authCode.Substring(22, 2));
        }

        /// <summary>
        /// Compares code with the value derived from this machine's CPU IDs. A match sets the
        /// licence and stops any pending exit timer. Any exception during the comparison is
        /// swallowed and leaves the flag as it was. A licence once granted is never cleared here.
        /// </summary>
        public static void CheckAuthCode(string code, bool forceCheck, string key)
        {
            if (_hasCheck && !forceCheck)
                return;

            XmlDocument xdoc = new XmlDocument();
            try
            {
                string cpuid = GetCPUID();
                string authCode = GetAuthCode(cpuid, key);
                if (authCode == code)
                {
                    _Licence = true;
                    if (_aTimer != null)
                    {
                        _aTimer.Enabled = false;
                        _aTimer = null;
                    }
                }
            }
            catch (Exception)
            {
            }
            _hasCheck = true;
            // Without a licence the process gets UnlicenceTime seconds: the non-repeating timer
            // fires once and theout exits.
            if (!_Licence)
            {
              // heck timeout
                _aTimer = new System.Timers.Timer();
                _aTimer.Elapsed += new System.Timers.ElapsedEventHandler(theout);
                ExitTime = DateTime.Now.AddSeconds(UnlicenceTime);
                _aTimer.Interval = UnlicenceTime * 1000;
                _aTimer.AutoReset = false;
                _aTimer.Enabled = true;
            }
        }


        /// <summary>
        /// check licence file
        /// </summary>
        public static void CheckFileLicence(string key)
        {
            if (_hasCheck)
                return;
            string strFile = AppDomain.CurrentDomain.BaseDirectory + "\\" + LicenceFile;
            // Cleared before reading, so any failure below leaves the application unlicensed.
            _Licence = false;
            try
            {
                FileStream fsRead = new FileStream(strFile, FileMode.Open, FileAccess.Read);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                // The key string serves as both DES key and IV, so it must encode to 8 ASCII
                // bytes. Otherwise the setter throws and the catch treats that as no licence, as
                // it does a missing file.
                des.Key = Encoding.ASCII.GetBytes(key);
                des.IV = Encoding.ASCII.GetBytes(key);
                CryptoStream cs = new CryptoStream(fsRead, des.CreateDecryptor(), CryptoStreamMode.Read);
                StreamReader sr = new StreamReader(cs);
                string strData = sr.ReadToEnd();
                sr.Close();
                fsRead.Close();
               
                CheckCPUc(strData);
            }
            catch
            { }

            _hasCheck = true;
            // Same one-hour exit timer as in CheckAuthCode; ExitTime is reset to now plus the
            // grace period.
            if (!_Licence)
            {
               // heck timeout
                System.Timers.Timer aTimer = new System.Timers.Timer();
                aTimer.Elapsed += new System.Timers.ElapsedEventHandler(theout);
                ExitTime = DateTime.Now.AddSeconds(UnlicenceTime);
                aTimer.Interval = UnlicenceTime * 1000;
                aTimer.AutoReset = false;
                aTimer.Enabled = true;
            }
        }

        static System.Timers.Timer _aTimer = null;
        /// <summary>
        /// Timer callback. Logging failures are ignored so that Environment.Exit(0) always runs,
        /// ending the process with exit code 0.
        /// </summary>
        private static void theout(object source, System.Timers.ElapsedEventArgs e)
        {
            PlatingLog log = null;
            try
            {
                log = LogUtil.LogFactory.GetLog(LogUtil.LogFactory.DEFAULT_LOG, "");
                log.Debug("System Auto Exit.");
            }
            catch
            {
            }
            System.Environment.Exit(0);
        }
        /// <summary>
        /// Decodes the Base64 text, decrypts it with Rijndael using the fixed key and IV built
        /// below, and reads the result back as text. Invalid Base64 throws FormatException, and a
        /// wrong key or padding throws from ReadToEnd; callers rely on the surrounding catch.
        /// </summary>
        private static string Decrypto(string Source)
        {
            //×Ö·û´®×ª»»³ÉÁ÷
            byte[] sourceByte = Convert.FromBase64String(Source);
            System.IO.MemoryStream stream = new System.IO.MemoryStream(sourceByte, 0, sourceByte.Length);

            //°´ÕÕRijindal¼ÓÃÜËã·¨¶ÔÊäÈëÁ÷½øÐÐ½âÃÜ²¢ÔÙ×ª»»ÎªStream format 
            SymmetricAlgorithm srv = new RijndaelManaged();

            srv.Key = GetLegalKey(srv);
            srv.IV = GetLegalIV(srv);

            ICryptoTransform cryptor = srv.CreateDecryptor();

            CryptoStream cptStream = new CryptoStream(stream, cryptor, CryptoStreamMode.Read);
            StreamReader sr = new StreamReader(cptStream);

            return sr.ReadToEnd();
        }
        /// <summary>
        /// GenerateKey is called only to learn the provider's key size, 32 bytes by default for
        /// RijndaelManaged. The fixed string is then cut or space-padded to that length; a
        /// 20-character string would get 12 spaces.
        /// </summary>
        private static byte[] GetLegalKey(SymmetricAlgorithm srv)
        {
            string sTemp = "LICENCE_KEY_PLACEHOLDER";
            srv.GenerateKey();
            byte[] bytTemp = srv.Key;
            int KeyLength = bytTemp.Length;
            if (sTemp.Length > KeyLength)
                sTemp = sTemp.Substring(0, KeyLength);
            else if (sTemp.Length < KeyLength)
                sTemp = sTemp.PadRight(KeyLength, ' ');
            return ASCIIEncoding.ASCII.GetBytes(sTemp);
        }
        /// <summary>
        /// Same sizing as GetLegalKey, applied to the 16-byte Rijndael IV.
        /// </summary>
        private static byte[] GetLegalIV(SymmetricAlgorithm srv)
        {
            string sTemp = "LICENCE_IV_PLACEHOLDER";
            srv.GenerateIV();
            byte[] bytTemp = srv.IV;
            int IVLength = bytTemp.Length;
            if (sTemp.Length > IVLength)
                sTemp = sTemp.Substring(0, IVLength);
            else if (sTemp.Length < IVLength)
                sTemp = sTemp.PadRight(IVLength, ' ');
            return ASCIIEncoding.ASCII.GetBytes(sTemp);
        }
    }
}
