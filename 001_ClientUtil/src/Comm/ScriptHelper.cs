/*
 * Compiles C# source files at run time into in-memory assemblies and returns types from them.
 * Every compile references the caller's assemblies plus each .dll and .exe in the application
 * folder, gathered by LoadReferences. The overloads funnel into LoadScript(References, sources),
 * which throws one exception listing all compiler errors. The four-argument overload can instead
 * load a named library or fall back to Type.GetType. The static constructor runs once, on first
 * use, and empties a TEMP folder under the application base.
 */
using System;
using System.Text;
using System.IO;
using Microsoft.CSharp;
using System.Collections.Generic;
using System.Security;
using System.Security.Policy;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace ClientUtil.Comm
{
	public class ScriptHelper
	{
		public static string BASE_PATH = "";

        public static string[] ReferenceAssemblies = new string[] { "System", "System.Core",
			    "System.Data", "System.Xml" };
		private static readonly string TempDir = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "TEMP");
		static ScriptHelper()
		{
			// Deletes the TEMP folder with all its contents, then recreates it empty. An I/O
			// failure here makes the type initializer throw, and the class cannot then be used.
			BASE_PATH = AppDomain.CurrentDomain.BaseDirectory;
			DirectoryInfo TempInfo = new DirectoryInfo(TempDir);
			if (TempInfo.Exists)
			{
				Directory.Delete(TempDir, true);
			}
			Directory.CreateDirectory(TempDir);
		}
		/// <summary>
		/// Returns the caller's references first, then the application's .dll files, then its .exe
		/// files. Each is added once, keeping the first spelling seen.
		/// </summary>
		private static string[] LoadReferences(string[] references)
		{
			List<string> refList = new List<string>();

			foreach (string item in references)
			{
				// Paths keep their case: only Windows finds a file by its lower-cased name.
				if (!refList.Exists(r => r.Equals(item, StringComparison.OrdinalIgnoreCase)))
					refList.Add(item);
			}

			string[] dlls = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll");
			foreach (string item in dlls)
			{
				if (!refList.Exists(r => r.Equals(item, StringComparison.OrdinalIgnoreCase)))
					refList.Add(item);
			}
			string[] exes = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.exe");
			foreach (string item in exes)
			{
				if (!refList.Exists(r => r.Equals(item, StringComparison.OrdinalIgnoreCase)))
					refList.Add(item);
			}

			return refList.ToArray();
		}
		public static Type LoadScript(string sourcePath, string typeName)
		{
			// sourcePath is taken relative to the application folder, and only the folder's
			// assemblies are referenced.
			return LoadScript(BASE_PATH + "\\" + sourcePath, typeName, new string[0]);
		}

		public static Type LoadScript(string sourcePath, string typeName , string[] References)
		{
            // Returns null when the compiled assembly has no type named typeName.
            return LoadScript(References, sourcePath).GetType(typeName);
		}

        public static Assembly LoadScript(string[] References, params string[] sources)
        {
            CompilerParameters parameters = new CompilerParameters();
            parameters.ReferencedAssemblies.AddRange(LoadReferences(References));
            // The compiled assembly stays in memory and is taken from CompiledAssembly.
            parameters.GenerateInMemory = true;

            // Requests the v3.5 C# compiler, so scripts must use that language version.
            CodeDomProvider provider = new CSharpCodeProvider(new Dictionary<string, string>() { { "CompilerVersion", "v3.5" } });
            CompilerResults results = provider.CompileAssemblyFromFile(parameters, sources);
            // Each error's ToString becomes one line of the exception message, so two errors give
            // two lines.
            if (results.Errors.HasErrors)
            {
                StringBuilder errors = new StringBuilder();
                foreach (CompilerError error in results.Errors)
                {
                    errors.Append(error.ToString());
                    errors.Append("\r\n");
                }
                throw new Exception(errors.ToString());
            }
            return results.CompiledAssembly;
        }

        /// <summary>
        /// sourcePath wins over library. With neither, Type.GetType searches only the calling
        /// assembly and mscorlib unless typeName is assembly-qualified. A null or empty typeName
        /// returns null before anything is compiled.
        /// </summary>
        public static Type LoadScript(string typeName, string library, string sourcePath, string[] References)
        {
            if (typeName == null || "".Equals(typeName))
                return null;

            Assembly assm = null;
            if (sourcePath != null && !"".Equals(sourcePath))
            {
                assm = ScriptHelper.LoadScript(References, sourcePath);
            }
            else if (library != null && !"".Equals(library))
            {
                assm = AppDomain.CurrentDomain.Load(library);
            }

            return assm == null ? Type.GetType(typeName) : assm.GetType(typeName);
        }
	}
}
