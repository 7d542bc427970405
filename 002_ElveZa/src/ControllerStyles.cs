using System;
using System.Drawing;

namespace ElveZa
{
	/// <summary>
	/// ControllerFontDef
	///   folds together the four parts of a font into a struct.
	/// </summary>
	public struct ControllerFontDef
	{
		const string defaultFamily = "Courier New";
		const float defaultSize = 12.0F;
		const FontStyle defaultStyle = FontStyle.Regular;

		private static ControllerFacadeType _Facade;

		public String fontFamily;
		public float fontSize;
		public FontStyle fontStyle;
		public Color color;
						
		public ControllerFontDef(string styleName)
		{			
			try
			{
				// The key is "Style" + name + suffix; for example "Title" gives
				// "StyleTitle_Family".
				string FontName = String.Format("Style{0}_Family", styleName);
				this.fontFamily = StandardResources.GetString(FontName);

				FontName = String.Format("Style{0}_Size", styleName);
				this.fontSize = GetFontSize(StandardResources.GetString(FontName));

				FontName = String.Format("Style{0}_Style", styleName);
				this.fontStyle = GetFontStyle(StandardResources.GetString(FontName));

				FontName = String.Format("Style{0}_Color", styleName);
				this.color = GetFontColor(StandardResources.GetString(FontName));
			}
			catch(Exception)
			{
				// Any exception while reading resources resets all four parts, so one bad entry
				// discards the others that were read successfully.
				this.fontFamily = defaultFamily;
				this.fontSize = defaultSize;
				this.fontStyle = FontStyle.Regular;
				this.color = Color.GreenYellow;
			}
		}

		public static float GetFontSize( string sizeString )
		{
			// We get the sizeString as a string with 'F' at the end. For eg: "20.0F"
			// Remove the 'F' at the end. Then pass it to the double constructor.

			// The F below is to denote a literal of type float in the array 'chars'.
			// It is not because the array is of Type Float.
			if( sizeString == null )
				return ControllerFontDef.defaultSize;

			try
			{
				char[] chars = new char[]{'F'};
				// "20.0F" becomes "20.0" here; TrimEnd removes every trailing 'F', not just one.
				sizeString = sizeString.TrimEnd(chars);

				// InvariantInfo keeps '.' as the decimal separator whatever the machine's culture
				// is.
				double size = Double.Parse(sizeString,System.Globalization.NumberStyles.Any, 
										System.Globalization.NumberFormatInfo.InvariantInfo);
				return (float) size;
			}
			catch(Exception)
			{
				// handle the error condition.
				return ControllerFontDef.defaultSize;
			}
		}

		public static FontStyle GetFontStyle( string styleString )
		{
			// styleString can be a string such as either of the following two strings
			// "FontStyle.Regular" or "FontStyle.Bold | FontStyle.Italic". The files from
			// the config include levels of detail into the strings as shown. We convert this
			// string properly

			if( styleString == null )
				return FontStyle.Regular;

			try
			{

				string match = "FontStyle.";
				int index = styleString.IndexOf(match);
				while( index >= 0 )
				{
					// Every "FontStyle." prefix is stripped, so "FontStyle.Bold |
					// FontStyle.Italic" becomes "Bold | Italic"; Enum.Parse accepts the spaces
					// left around each name.
					styleString = styleString.Remove(index,match.Length);
					index = styleString.IndexOf( match );
				}
				char[] separators = new char[]{'|'};
				string [] styles = styleString.Split(separators);

				/* styles string will contain Bold and Italic as 2 strings in its array */
				if( styles.Length > 1 )
				{
					FontStyle fStyle;
					fStyle = (FontStyle) System.Enum.Parse(typeof(FontStyle),styles[0] , true);

					for(int i=1;i<styles.Length;i++)
					{
						fStyle = fStyle | (FontStyle) System.Enum.Parse(typeof(FontStyle),styles[i] , true);
					}
					return fStyle;
				}

				/* The following statement can throw an exception if the styleString is
				 * not a valid FontStyle */
				return (FontStyle) System.Enum.Parse(typeof(FontStyle), styleString, true);
			}
			catch(ArgumentException)
			{
				return FontStyle.Regular;
			}
		}

		public static ControllerFacadeType Facade
		{
			get
			{
				return ControllerFontDef._Facade;
			}
			set
			{
				ControllerFontDef._Facade = value;
			}
		}

		private static Color GetFontColor( string colorString )
		{
			if( colorString == null)
				return Color.GreenYellow;

			try
			{
				string match = "Color.";
				int index = colorString.IndexOf(match);
				if( index >= 0 )
				{
					// remove the match with string
					colorString = colorString.Remove(index,match.Length);
				}

				// Color is a value type.
				Color c = new Color();

				// get the property specified by the colorString. It is a static property.
				System.Reflection.PropertyInfo pInfo = c.GetType().GetProperty(colorString);

				return (Color) pInfo.GetValue(c,null);
			}
			catch(System.ArgumentException)
			{
				return Color.GreenYellow;
			}
		}
	}
	

	public struct ControllerStyles
	{
		//attributes
		public static int Height_DefaultForm = 320;
		public static int Width_DefaultForm = 240;

		private static ControllerFontDef []FontList;
		private static Color [,]Colors;

		private static void InitializeColors()
		{
			if( Colors == null )
			{
				// Rows are indexed by ControllerFacadeType and columns by BackgroundStyleType; all
				// three rows currently hold the same palette.
				Colors = new Color[3,4];
				
				Colors[0,0] = Color.GreenYellow;
				Colors[0,1] = Color.FromArgb(213, 223, 238);
				Colors[0,2] = Color.FromArgb(226, 234, 243);
				Colors[0,3] = Color.FromArgb(186, 202, 222);

				Colors[1,0] = Color.GreenYellow;
				Colors[1,1] = Color.FromArgb(213, 223, 238);
				Colors[1,2] = Color.FromArgb(226, 234, 243);
				Colors[1,3] = Color.FromArgb(186, 202, 222);

				Colors[2,0] = Color.GreenYellow;
				Colors[2,1] = Color.FromArgb(213, 223, 238);
				Colors[2,2] = Color.FromArgb(226, 234, 243);
				Colors[2,3] = Color.FromArgb(186, 202, 222);
			}	
		}

		public static void Initialize()
		{
			if( FontList == null )
			{
				/* The user can add additional fonts through the same mechanism,
				 * hence we read it at runtime. */
				FontStyleType X = FontStyleType.FontNotSet;
				System.Reflection.FieldInfo [] fields = X.GetType().GetFields();

				// first find the number of names of type FontStyleType
				int numFonts = 0;
				// GetFields on an enum type returns only its public static members, one per named
				// value, so numFonts counts the enum's names.
				for(int i=0;i<fields.Length;i++)
				{
					if( X.GetType().Name == fields[i].FieldType.Name)
					{
						numFonts++;
					}
				}

				// create the FontList
				ControllerStyles.FontList = new ControllerFontDef[numFonts];
				
				// iterate in to the fields to create the FontList
				numFonts = 0;
				for(int i=0;i<fields.Length;i++)
				{
					if( X.GetType().Name == fields[i].FieldType.Name)
					{
						if( (FontStyleType) Enum.Parse(typeof(FontStyleType),
													fields[i].Name,true) == FontStyleType.CustomFont )
						{
							/* No fonts are read from CustomFont onwards. */
							return;
						}

						ControllerStyles.FontList[numFonts++] =
							new ControllerFontDef( fields[i].Name );
					}
				}
			}
		} /* End of Initialize() */
		
		public static ControllerFontDef[] Fonts
		{
			get
			{
				ControllerStyles.Initialize();
				return ControllerStyles.FontList;
			}
		}

		public static void ChangeBackground(System.Windows.Forms.Form f, BackgroundStyleType s)
		{
			InitializeColors();
			// No range check is made here, so a Facade or style value outside 3 by 4 throws
			// IndexOutOfRangeException.
			f.BackColor = Colors[(int)ControllerFontDef.Facade, (int)s ];
		}
		public static void ChangeBackground(System.Windows.Forms.Control c, BackgroundStyleType s)
		{
			InitializeColors();
			c.BackColor = Colors[(int)ControllerFontDef.Facade, (int)s ];
		}
		/// <summary>
		/// Sets the control's BackColor from the style; CustomColor keeps the colour given directly.
		/// </summary>
		public static void ChangeBackStyle(System.Windows.Forms.Control c, BackgroundStyleType s)
		{
			if ( s != BackgroundStyleType.CustomColor )
			{
				ChangeBackground(c, s);
			}
		}
		/// <summary>
		/// Sets the control's Font and ForeColor from the font entry of the style; FontNotSet and
		/// CustomFont have no entry and leave the control's own font.
		/// </summary>
		public static void ChangeFont(System.Windows.Forms.Control c, FontStyleType s)
		{
			if ( s == FontStyleType.FontNotSet || s == FontStyleType.CustomFont )
			{
				return;
			}
			ControllerFontDef f = Fonts[(int)s];
			c.Font = new Font(f.fontFamily, f.fontSize, f.fontStyle);
			c.ForeColor = f.color;
		}
		public static Color GetColor(BackgroundStyleType c)
		{
			Color cl = Color.GreenYellow;
			InitializeColors();
			// Only columns 0 to 2 are reachable through GetColor, although column 3 is filled; any
			// other value returns GreenYellow.
			if ( (int)c >= 0 && (int)c < 3 )
			{
				cl = Colors[(int)ControllerFontDef.Facade, (int)c ];
			}
			return cl;
		}

		public static Color GetColor(BackgroundStyleType c, ControllerFacadeType t)
		{
			Color cl = Color.GreenYellow;
			InitializeColors();
			// The facade is checked only for being non-negative; a value of 3 or more still
			// throws.
			if ( (int)c >= 0 && (int)c < 3
				&& (int)t >= 0 )
			{
				cl = Colors[(int)t, (int)c ];
			}
			return cl;
		}
	}
}
