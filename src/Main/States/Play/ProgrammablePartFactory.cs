/*
 * Compiles given C# source in memory and, on success, swaps in a new instance of the
 * ProgrammablePart type it defines. Until then, and after any failed compile,
 * CurrentProgrammablePart keeps the previous instance, starting with the built-in one. Non-warning
 * errors are kept for the caller, and failures are written to the log with the compile messages.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using StarCoder.Main.Helper;

namespace StarCoder.Main.States.Play
{
	public class ProgrammablePartFactory
	{
		private readonly CSharpCodeProvider compiler;

		public IProgrammablePart CurrentProgrammablePart { get; private set; }

		public bool HasErrors
		{
			get { return Errors.Count > 0; }
		}

		public List<CompilerError> Errors { get; private set; }

		public ProgrammablePartFactory()
		{
			var providerOptions = new Dictionary<string, string>
			{
				{"CompilerVersion", "v3.5"}
			};
			compiler = new CSharpCodeProvider(providerOptions);

			CurrentProgrammablePart = new ProgrammablePart();
		}

		public bool Compile(string sourceString)
		{
			var param = new CompilerParameters();
			param.GenerateInMemory = true;
			param.ReferencedAssemblies.Add("System.dll");
			param.ReferencedAssemblies.Add("System.Core.dll");
			param.ReferencedAssemblies.Add("System.Data.dll");
			param.ReferencedAssemblies.Add("System.Xml.dll");
			param.ReferencedAssemblies.Add("mscorlib.dll");
			param.ReferencedAssemblies.Add("System.Windows.Forms.dll");
			// Referencing the running game's assembly and the SFML libraries lets the source use
			// game types such as PlayState and Player.
			param.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);
			string pathToDlls = GeneralHelper.PathCombine("libs", "SFML x86", "lib");
			param.ReferencedAssemblies.Add(Path.Combine(pathToDlls, "sfmlnet-audio-2.dll"));
			param.ReferencedAssemblies.Add(Path.Combine(pathToDlls, "sfmlnet-graphics-2.dll"));
			param.ReferencedAssemblies.Add(Path.Combine(pathToDlls, "sfmlnet-window-2.dll"));
			param.WarningLevel = 3;
			param.CompilerOptions = "/target:library /optimize";
			param.GenerateExecutable = false;
			param.GenerateInMemory = true;

			var result = compiler.CompileAssemblyFromSource(param, new string[] { sourceString });
			// Replaced on every call, so errors always describe the latest compile only. Warnings
			// are not errors.
			Errors = new List<CompilerError>();
			foreach (CompilerError error in result.Errors)
				if (error.IsWarning == false)
					Errors.Add(error);

			try
			{
				// The source must define StarCoder.Main.States.Play.ProgrammablePart implementing
				// IProgrammablePart with a public parameterless constructor; any exception while
				// loading or creating it returns false and leaves CurrentProgrammablePart
				// unchanged.
				CurrentProgrammablePart = (IProgrammablePart)Activator.CreateInstance(result.CompiledAssembly.GetType(typeof(ProgrammablePart).ToString(), true));
				Program.WriteToLogFile("Compilation successful!");
				Program.WriteToLogFile();
				Program.WriteToLogFile();
				return true;
			}
			catch (Exception)
			{
				Program.WriteToLogFile("----------------------------");
				Program.WriteToLogFile("Compilation not successful:");
				Program.WriteToLogFile("Compilation Output: ");
				foreach (var line in result.Output)
					Program.WriteToLogFile(line);
				Program.WriteToLogFile();
				Program.WriteToLogFile("----------------------------");
				Program.WriteToLogFile();
				Program.WriteToLogFile();
				return false;
			}
		}
	}
}
