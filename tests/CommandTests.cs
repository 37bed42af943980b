/*
 * Builds commands from plug-ins and COMMAND XML and checks cloning from the registry, tree order,
 * failures that give null, deep copies, editor lookup and walking to the next command. Names reads
 * the names of one level of a tree, which the tests treat as an IList.
 */
using System.Collections;
using CommandInterfaces;
using NorleriaUtilities;
using Xunit;

namespace CommandEngine.Tests
{
	public class CommandTests
	{
		/// <summary>
		/// Root holds A, Group and C, and Group holds B1 and B2; Group's class is written with its
		/// namespace and the others without, so both forms must resolve.
		/// </summary>
		const string Workflow = "<COMMAND CLASS=\"TestComposite\" NAME=\"Root\"><COMMAND CLASS=\"TestStep\" NAME=\"A\"/>"
			+ "<COMMAND CLASS=\"CommandEngine.Tests.TestComposite\" NAME=\"Group\"><COMMAND CLASS=\"TestStep\" NAME=\"B1\"/><COMMAND CLASS=\"TestStep\" NAME=\"B2\"/></COMMAND>"
			+ "<COMMAND CLASS=\"TestStep\" NAME=\"C\"/></COMMAND>";

		[Fact]
		public void CreateNewCommandClonesTheRegisteredPlugin()
		{
			CommandContext Context = new CommandContext();

			ICommandInterface Command = Context.CreateNewCommand("CommandEngine.ResultsComposite");

			Assert.IsType<ResultsComposite>(Command);
			// The created command must be a copy, not the registry's shared instance, and an
			// unknown class gives null.
			Assert.NotSame(new PluginManager().FindByObjectClassName("ResultsComposite")[0], Command);
			Assert.Null(Context.CreateNewCommand("NoSuchCommand"));
		}

		[Fact]
		public void PluginRegistryKeepsOneInstanceOfEachConcreteClass()
		{
			// The registry is static, so two PluginManagers give the same instance; the abstract
			// base and the unmarked ProxiedEditor are never registered.
			Assert.Same(new PluginManager().FindByObjectClassName("TestStep")[0], new PluginManager().FindByObjectClassName("TestStep")[0]);
			Assert.Empty(new PluginManager().FindByObjectClassName("BaseCommandObj"));
			Assert.Empty(new PluginManager().FindByObjectClassName("ProxiedEditor"));
		}

		[Fact]
		public void CreateInitializedCommandBuildsTheTreeInOrder()
		{
			IList Root = (IList)new CommandContext().CreateInitializedCommand(Workflow);

			Assert.Equal("Root", ((ICommandInterface)Root).Name);
			Assert.Equal(new[] { "A", "Group", "C" }, Names(Root));
			Assert.Equal(new[] { "B1", "B2" }, Names((IList)Root[1]));
		}

		[Fact]
		public void CreateInitializedCommandGivesNullForBadXmlOrUnknownClass()
		{
			CommandContext Context = new CommandContext();

			Assert.Null(Context.CreateInitializedCommand("<COMMAND CLASS=\"TestStep\" NAME=\"A\">"));
			Assert.Null(Context.CreateInitializedCommand("<COMMAND CLASS=\"NoSuchCommand\" NAME=\"A\"/>"));
			// One unknown sub-command class makes the whole tree null, not a tree without that
			// child.
			Assert.Null(Context.CreateInitializedCommand("<COMMAND CLASS=\"TestComposite\"><COMMAND CLASS=\"NoSuchCommand\"/></COMMAND>"));
		}

		[Fact]
		public void CloneCopiesNameMembersAndEachSubCommand()
		{
			TestComposite Root = (TestComposite)new CommandContext().CreateInitializedCommand(Workflow);
			// Set after building so that only CopyMembers can carry it into the copy.
			Root.StopOnError = true;

			TestComposite Copy = (TestComposite)Root.Clone();

			Assert.Equal("Root", Copy.Name);
			Assert.True(Copy.StopOnError);
			Assert.Equal(new[] { "B1", "B2" }, Names((IList)Copy[1]));
			// Each level of the copy holds new objects.
			Assert.NotSame(Root[1], Copy[1]);
			Assert.NotSame(((IList)Root[1])[0], ((IList)Copy[1])[0]);
		}

		[Fact]
		public void EditorsComeFromProxiesFirstThenFromEditorPlugins()
		{
			CommandContext Context = new CommandContext();
			PluginManager Plugins = new PluginManager();

			// Both TestProxy and TestFormEditor name TestComposite, so getting the proxied editor
			// shows that proxies are asked first.
			Assert.IsType<ProxiedEditor>(Context.CreateFormEditorForCommand("TestComposite"));
			ICommandFormEditor Form = Context.CreateFormEditorForCommand("TestStep");
			Assert.IsType<TestFormEditor>(Form);
			Assert.NotSame(Plugins.FindByObjectClassName("TestFormEditor")[0], Form);
			Assert.Same(Plugins.FindByObjectClassName("TestDialogEditor")[0], Context.CreateDialogEditorForCommand("TestStep"));
			// The proxy names TestComposite but gives no dialog, and no dialog editor names it.
			Assert.Null(Context.CreateDialogEditorForCommand("TestComposite"));
			Assert.Null(Context.CreateFormEditorForCommand("NoSuchCommand"));
		}

		[Fact]
		public void GetNextCommandObjAfterObjectLooksIntoSubLists()
		{
			IList Root = (IList)new CommandContext().CreateInitializedCommand(Workflow);
			IList Group = (IList)Root[1];

			// Traced on Root[A, Group[B1, B2], C]: after A comes Group, after B1 comes B2, after
			// Group itself comes C, skipping its children, after B2 the walk climbs to C, and
			// after C, last in Root, there is none.
			Assert.Same(Root[1], CommandUtils.GetNextCommandObjAfterObject((ICommandInterface)Root[0], Root));
			Assert.Same(Group[1], CommandUtils.GetNextCommandObjAfterObject((ICommandInterface)Group[0], Root));
			Assert.Same(Root[2], CommandUtils.GetNextCommandObjAfterObject((ICommandInterface)Group, Root));
			Assert.Same(Root[2], CommandUtils.GetNextCommandObjAfterObject((ICommandInterface)Group[1], Root));
			Assert.Null(CommandUtils.GetNextCommandObjAfterObject((ICommandInterface)Root[2], Root));
		}

		static string[] Names(IList Commands)
		{
			string[] Result = new string[Commands.Count];
			for (int Index = 0; Index < Commands.Count; Index++)
			{
				Result[Index] = ((ICommandInterface)Commands[Index]).Name;
			}
			return Result;
		}
	}
}
