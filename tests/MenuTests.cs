/*
 * Checks the menu level: menu buttons switch which of the six panels is active, the menu spacing
 * follows screen height, and a distributor state toggles its addresses, its colour and the panel's
 * position.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests {

	static string[] ActivePanels () {
		// Find returns only active objects, so this lists the panels now shown.
		return Enumerable.Range (0, 6).Select (i => "Panel" + i).Where (name => GameObject.Find (name) != null).ToArray ();
	}

	[Fact]
	public void MenuButtonShowsOnlyItsPanel () {
		Play.Open (0);
		Assert.Equal (new[] { "Panel0" }, ActivePanels ());
		Play.Click ("Boton3");
		Assert.Equal (new[] { "Panel3" }, ActivePanels ());
		Play.Click ("Boton5");
		// Opening the distributors panel puts it at y -600.
		Assert.Equal (-600, Play.Get<RectTransform> ("PanelDistribuidores").anchoredPosition.y);
		Play.Click ("Boton2");
		// Boton2 leaves the menu for the AR level, whose targets exist once it loads.
		Assert.Null (GameObject.Find ("UIManager"));
		Assert.NotNull (GameObject.Find ("ImageTarget0"));
	}

	[Theory]
	[InlineData (1920, 5)]
	[InlineData (1030, 10)]
	public void MenuSpacingFollowsScreenHeight (int height, float spacing) {
		Play.Open (0, height);
		// A 1920-pixel screen gives a spacing of 5 and a 1030-pixel one gives 10.
		Assert.Equal (spacing, Play.Get<HorizontalLayoutGroup> ("Menu").spacing);
	}

	[Fact]
	public void StateShowsItsAddressesAndAgainHidesThem () {
		Play.Open (0);
		Play.Click ("Boton5");
		Play.Click ("Estado1");
		Assert.NotNull (GameObject.Find ("Direccion1"));
		Assert.Null (GameObject.Find ("Direccion0"));
		Assert.Equal (Play.Get<DeactivateDirections> ("PanelDistribuidores").myColor, Play.Get<Text> ("Estado1").color);
		// With a state's addresses shown the panel moves from -600 to 38.
		Assert.Equal (38, Play.Get<RectTransform> ("PanelDistribuidores").anchoredPosition.y);
		Play.Click ("Estado1");
		Assert.Null (GameObject.Find ("Direccion1"));
		Assert.Equal (Color.white, Play.Get<Text> ("Estado1").color);
	}
}
