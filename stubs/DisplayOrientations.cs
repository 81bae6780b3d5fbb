// Stand-in for the Windows Phone 8 API.
namespace Windows.Graphics.Display {
	public enum DisplayOrientations
	{
		None,
		Landscape,
		Portrait,
		LandscapeFlipped,
		PortraitFlipped
	}
}
