namespace ElveZa
{
	/// <summary>
	/// Font styles of the controller screens. ControllerStyles.Initialize reads one font entry per
	/// name, from "Style" + name + "_Family", "_Size", "_Style" and "_Color" in StandardResources, and
	/// Fonts is indexed by the value, so the names run from 0 in order and CustomFont, which has no
	/// entry, stays last.
	/// </summary>
	public enum FontStyleType
	{
		FontNotSet,
		AckEnabledString,
		AckDisabledString,
		Bold,
		Data,
		EditableValue,
		GrayedOut,
		Header,
		Heading,
		Italic,
		Label,
		Normal,
		NormalText,
		NotBound,
		Panel,
		Readback,
		ReadbackValue,
		ReadingPressure,
		ReadingSolvent,
		Regular,
		Selector,
		SmallFontBold,
		StatusMessage,
		Subheader,
		TextBoxText,
		Title,
		TitleBar,
		TitleText,
		Underline,
		Units,
		Y48,
		Y68,
		Y84,
		CustomFont
	}

	/// <summary>
	/// Background styles; the value is the column of the ControllerStyles colour table. The names
	/// the screens give their controls (Transparent, Color, Opaque, Solid, Rectangle) all stand for
	/// the page colour of ParentColor, which is the colour they are drawn in, and Panel for the panel
	/// colour.
	/// </summary>
	public enum BackgroundStyleType
	{
		ColorNotSet = 0,
		ParentColor = 1,
		CustomColor = 2,
		PanelColor = 3,
		Transparent = ParentColor,
		Color = ParentColor,
		Opaque = ParentColor,
		Solid = ParentColor,
		Rectangle = ParentColor,
		Panel = PanelColor
	}

	/// <summary>
	/// Row of the ControllerStyles colour table.
	/// </summary>
	public enum ControllerFacadeType
	{
		Default,
		Handheld,
		Desktop
	}

	/// <summary>
	/// Backdrop of a ControllerView.
	/// </summary>
	public enum BackGroundType
	{
		Plain,
		Checkered
	}
}
