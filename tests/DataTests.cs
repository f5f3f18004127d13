// The game's data: every profile file loads through the game's loaders, and every map the
// profiles name loads with its pixels where they are drawn, row 0 at the bottom.
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Theory]
	[InlineData(""), InlineData("_newFR"), InlineData("_newDE"), InlineData("_newES"), InlineData("_newPT")]
	public void ProfilesLoadWithTheirLevelsShipsAndMaps(string language)
	{
		Profil[] levels = Container.Load("Profil" + language).Profils;
		Assert.Equal(30, levels.Length);
		Assert.All(levels, p => Assert.True(p.Obj1_Value < p.Obj2_Value && p.Obj2_Value < p.Obj3_Value && p.TimeInSec > 0));
		Assert.All(levels, p => Assert.NotEqual("Objective2", p.Objective2));
		ProfilShip[] ships = ContainerShip.Load("ProfilShip" + language).ProfilShips;
		Assert.Equal(6, ships.Length);
		Assert.All(ships.Skip(1), s => Assert.True(s.power > 0 && s.RgB2D_Mass > 0 && s.RgB2D_GravityScale > 0 && s.dialog.Length > 0));
		foreach (string map in levels.Select(p => p.Piskel).Distinct())
		{
			Texture2D t = Resources.Load<Texture2D>("piskelLevelsPNG/" + map);
			Assert.Equal(new Color(0x2C / 255f, 0x15 / 255f, 0x01 / 255f, 1f), t.GetPixel(0, 0));
			Assert.Equal(new Color(0f, 0x20 / 255f, 1f, 1f), t.GetPixel(8, 2));
		}
	}
}
