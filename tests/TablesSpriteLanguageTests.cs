/*
 * Checks the language popup in the More app, sprite loading from image files, and rows of the task
 * and achievement tables. Sprites are made from PNGs written with ImageSharp into a new folder,
 * and a missing or undecodable file gives null. Table lookups by enum id, by name and by generic
 * name must return the same row object, while bad names or numbers log errors that the tests
 * count.
 */
using System.IO;
using Google2u;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;
using Xunit;

public class TablesSpriteLanguageTests
{
	[Fact]
	public void LanguageListHoldsKnownLanguagesAndAChoiceSetsTheLanguage()
	{
		TestGame.Start();
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.More, 0);
		Player.Step();
		UIPopupList list = GameObject.Find("Tile 3 Language").GetComponent<UIPopupList>();

		// The popup offers exactly the known languages with the current one selected, and setting
		// its value changes Localization.language.
		Assert.Equal(Localization.knownLanguages, list.items.ToArray());
		Assert.Equal(Localization.language, list.value);
		list.value = Localization.knownLanguages[1];
		Assert.Equal(Localization.knownLanguages[1], Localization.language);
	}

	[Fact]
	public void SpriteFromFileHasTheImageSizeAndFileName()
	{
		string folder = TestGame.NewFolder();
		string png = Path.Combine(folder, "room.png");
		// For this 12 by 7 image the sprite keeps the size, takes the file name without extension
		// and uses the given pixels per unit; the default overload loads it too.
		using (var image = new Image<Rgba32>(12, 7))
			image.SaveAsPng(png);

		Sprite sp = TTSpriteLoader.FromFile(png, 100f, new Vector2(0f, 0f));
		Assert.Equal("room", sp.name);
		Assert.Equal(12, sp.texture.width);
		Assert.Equal(7f, sp.rect.height);
		Assert.Equal(100f, sp.pixelsPerUnit);
		Assert.Equal(12, TTSpriteLoader.FromFile(png).texture.width);
	}

	[Fact]
	public void SpriteFromAMissingOrUndecodableFileIsNull()
	{
		string folder = TestGame.NewFolder();
		string bad = Path.Combine(folder, "bad.png");
		File.WriteAllText(bad, "not an image");

		Assert.Null(TTSpriteLoader.FromFile(Path.Combine(folder, "missing.png")));
		Assert.Null(TTSpriteLoader.FromFile(bad));
	}

	[Fact]
	public void TaskRowsByIdAndByName()
	{
		DB_TasksRow row = DB_Tasks.Instance.GetRow(DB_Tasks.rowIds.ID_40);
		Assert.Equal("40", row._ID);
		Assert.Same(row, DB_Tasks.Instance.GetRow("ID_40"));
		Assert.Same(row, DB_Tasks.Instance.GetGenRow("ID_40"));
		Assert.Same(row, DB_Tasks.Instance.GetGenRow(DB_Tasks.rowIds.ID_40));

		// Column names match with case, so coins finds nothing, and index 8 gives an empty string.
		Assert.Equal("Template:BitMiner", row[1]);
		Assert.Equal("CoinTier1", row.GetStringData("Coins"));
		Assert.Equal(string.Empty, row.GetStringData("coins"));
		Assert.Equal(string.Empty, row.GetStringDataByIndex(8));
	}

	[Fact]
	public void BadTaskNameGivesNullAndAnError()
	{
		// Errors is cleared here because these tests do not call TestGame.Start; each failed
		// lookup logs one error.
		TestGame.Errors.Clear();
		Assert.Null(DB_Tasks.Instance.GetRow("ID_41"));
		Assert.Null(DB_Tasks.Instance.GetGenRow("ID_999"));
		Assert.Equal(2, TestGame.Errors.Count);
	}

	[Fact]
	public void AchievementRowParsesItsCellsAndABadNumberGivesZeroAndAnError()
	{
		TestGame.Errors.Clear();
		// The id cell " 1,200 " parses to 1200. x2 is not a number, _Level reads 0 and one error
		// is logged, and the description is trimmed. The indexer and Length count the 25 cells
		// after the row name, so row[15] is 20.
		var row = new DB_AchievementsRow("ACH_9", " 1,200 ", "1", "x2", "BoxesOpened", " Open boxes ", "", "", "", "",
			"A", "B", "", "", "", "10", "20", "0", "0", "0", "1", "5", "", "", "", "");

		Assert.Equal(1200, row._ID);
		Assert.Equal(0, row._Level);
		Assert.Single(TestGame.Errors);
		Assert.Equal("Open boxes", row._Description);
		Assert.Equal("20", row[15]);
		Assert.Equal(25, row.Length);
	}
}
