/*
 * Checks that ProgrammablePartFactory compiles the program's own programmable file into a new part
 * whose type is ProgrammablePart. It also checks that source with a syntax error, or with that
 * namespace changed, makes Compile return false and leaves the last good part as
 * CurrentProgrammablePart.
 */
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using StarCoder.Main;
using StarCoder.Main.States.Play;
using Xunit;

namespace StarCoder.Tests
{
	public class CompileTests : AppTest
	{
		[Fact]
		public void CompilesTheProgramsOwnPartAndKeepsThePreviousPartOnASyntaxError()
		{
			ProgrammablePartFactory factory = new ProgrammablePartFactory();
			IProgrammablePart builtIn = factory.CurrentProgrammablePart;

			Assert.True(factory.Compile(File.ReadAllText(Constants.PATH_TO_PROGRAMMABLE_FILE)));
			IProgrammablePart compiled = factory.CurrentProgrammablePart;
			Assert.NotSame(builtIn, compiled);
			Assert.Equal(typeof(ProgrammablePart).FullName, compiled.GetType().FullName);
			Assert.False(factory.HasErrors);

			string broken = SourceWith("//START: Update", "ApplyGravityY(gravity)\nApplyGravityY(gravity);");
			// FindIndex is zero-based and compiler lines are one-based, hence the +1. The error
			// may be reported on the line missing its semicolon or on the next one, which is why
			// the range is brokenLine to brokenLine + 1.
			int brokenLine = broken.Split('\n').ToList().FindIndex(line => line.StartsWith("ApplyGravityY(gravity)")) + 1;
			Assert.False(factory.Compile(broken));
			Assert.Same(compiled, factory.CurrentProgrammablePart);
			CompilerError error = factory.Errors.First(e => !e.IsWarning);
			Assert.InRange(error.Line, brokenLine, brokenLine + 1);

			string otherNamespace = File.ReadAllText(Constants.PATH_TO_PROGRAMMABLE_FILE).Replace("namespace StarCoder.Main.States.Play", "namespace StarCoder.Main.States.Play.Other");
			Assert.False(factory.Compile(otherNamespace));
			Assert.Same(compiled, factory.CurrentProgrammablePart);
		}
	}
}
