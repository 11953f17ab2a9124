/*
 * Starts the scene, runs three seconds of frames, then checks for logged errors, the main
 * singletons, four investments in the database and the app list, and a closed phone.
 */
using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void SceneStartsWithNoErrorAndThePhoneAndAppsSetUp()
	{
		TestGame.Start();
		Player.Run(3f);

		Assert.Empty(TestGame.Errors);
		Assert.NotNull(PanelMain.Instance);
		Assert.Equal(4, PanelMain.Instance._ControllerGameDB._dbInvestments.Count);
		Assert.NotNull(SmartPhone.Instance);
		Assert.Equal(4, AppInvestments.Instance.menuItems.Count);
		Assert.NotNull(AppCloudSave.Instance);
		Assert.NotNull(AppSocial.Instance);
		Assert.False(SmartPhone.Instance.isPhoneOpen);
	}
}
