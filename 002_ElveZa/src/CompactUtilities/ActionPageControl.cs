namespace ElveZa.CompactUtilities
{
	/// <summary>
	/// A page that carries out one action: the menus apply it with ApplyChanges when the user
	/// confirms, then leave the page.
	/// </summary>
	public class ActionPageControl : BasePageControl
	{
	}
}
