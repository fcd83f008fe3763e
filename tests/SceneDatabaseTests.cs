using Xunit;

// The engine stand-in keeps one scene for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneDatabaseTests
{
	[Fact]
	public void BuildIndexGivesItsSceneIdOrNotContains()
	{
		Assert.Equal("MENU", SceneDatabase.DatabaseIDBySceneIndex(0));
		Assert.Equal("NOT_CONTAINS_IN_DATABASE", SceneDatabase.DatabaseIDBySceneIndex(7));
	}
}
