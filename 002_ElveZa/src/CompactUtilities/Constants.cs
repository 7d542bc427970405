/*
 * Exposes a fixed 320 by 240 screen size as a read-only static shared within the assembly.
 */
using System.Drawing;

using System.Windows.Forms;


namespace ElveZa.CompactUtilities
{
  internal struct Constants
  {
    private static System.Drawing.Size _SCREEN_SIZE = new System.Drawing.Size(320, 240);
    public static System.Drawing.Size SCREEN_SIZE
    {
      get
      {
        return _SCREEN_SIZE;
      }
    }
  }
}
