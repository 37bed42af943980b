/*
 * Checks the subroutine list, data containers, how AppContext.Initialize hands on the contexts and
 * the registry's persisted-items plug-in, and persisted items that survive a restart through a
 * file in a chosen folder.
 */
using System;
using System.IO;
using CommandInterfaces;
using NorleriaUtilities;
using Xunit;

namespace CommandEngine.Tests
{
	public class ContextTests
	{
		[Fact]
		public void SubroutinesKeepTheirResultNodes()
		{
			CommandContext Context = new CommandContext();
			ICommandInterface First = new TestStep { Name = "First" };
			ICommandInterface Second = new TestStep { Name = "Second" };
			Context.AddSubroutineObject(First, "FirstNode");
			Context.AddSubroutineObject(Second, "SecondNode");
			ICommandInterface Found;
			object Node;

			// Names and objects come back in the order they were added.
			Assert.Equal(new[] { "First", "Second" }, Context.GetListOfSubroutineNames());
			Assert.Equal(new[] { First, Second }, Context.GetListOfSubroutineObjects());
			Context.RemoveSubroutineObject(First);

			Assert.Equal(new[] { "Second" }, Context.GetListOfSubroutineNames());
			// Lookup by name also gives back the node stored with the subroutine.
			Assert.True(Context.GetSubroutineObject("Second", out Found, out Node));
			Assert.Same(Second, Found);
			Assert.Equal("SecondNode", Node);
			Assert.False(Context.GetSubroutineObject("First", out Found, out Node));
		}

		[Fact]
		public void DataContainers()
		{
			CommandContext Context = new CommandContext();
			TestContainer Container = new TestContainer("Data");

			Assert.True(Context.AddContainer(Container));
			Assert.Same(Container, Context.GetContainerByName("Data"));
			Assert.Null(Context.GetContainerByName("Other"));
			Context.SetActiveContainer(Container);
			Assert.Same(Container, Context.GetActiveContainer());
			Assert.True(Context.RemoveContainer(Container));
			Assert.Null(Context.GetContainerByName("Data"));
		}

		[Fact]
		public void InitializeHandsOnTheContextsAndFindsThePersistedPlugin()
		{
			AppContext App;
			CommandContext Context = Wiring.NewContext(out App);
			TestContainer Undo = new TestContainer("Undo");
			// Undo containers are looked up by UndoContainerName.
			App.UndoContainerList.Add(Undo);

			Assert.Same(Context, App.MacroContext);
			Assert.Same(Context, App.ResultContext);
			Assert.Same(Context, App.ContainerContext);
			// Persisted must be the very instance the registry holds.
			Assert.Same(new PluginManager().FindByObjectClassName("PersistedAppContextItems")[0], App.Persisted);
			Assert.Same(Undo, App.GetUndoContainer("Undo"));
			Assert.Null(App.GetUndoContainer("Other"));
		}

		[Fact]
		public void PersistedItemsAreSavedAtShutDownAndReadAtTheNextStart()
		{
			// Ends in a separator because the test builds the file path by plain concatenation.
			string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(Folder);
			AppContext App = new TestAppContext(Folder);
			App.Initialize(new CommandContext(), null, null, null);
			PersistedAppContextItems Persisted = (PersistedAppContextItems)App.Persisted;
			// Must come before Items is read; the last test expects an ApplicationException
			// otherwise.
			Persisted.InitializeBeforeSystemRunning(App);

			// The fresh folder has no file yet, so nothing is loaded.
			Assert.Empty(Persisted.Items);
			Persisted.Items["Operator"] = "Ann";
			Persisted.Ints["Runs"] = 2;
			Persisted.ShutDownAfterSystemStopped(App);

			// A new instance, not the registry's, so its values can come only from the saved file.
			PersistedAppContextItems NextStart = new PersistedAppContextItems();
			NextStart.InitializeBeforeSystemRunning(App);
			Assert.Equal("Ann", NextStart.Items["Operator"]);
			Assert.Equal(2, NextStart.Ints["Runs"]);
			Assert.True(File.Exists(Folder + "AppContextPersisted.xml"));
			// Removes the temporary folder and the file in it.
			Directory.Delete(Folder, true);
		}

		[Fact]
		public void PersistedItemsNeedTheAppContextFirst()
		{
			Assert.Throws<ApplicationException>(() => new PersistedAppContextItems().Items);
		}
	}
}
