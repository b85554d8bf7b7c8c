/*
 * Gathers Win32 constants, a message struct and user32 imports for window messages, window
 * properties, styles, enumeration, wallpaper and menus. Callers combine them directly. For
 * example, they read the extended style with GetWindowLong and GWL_EXSTYLE, change style bits and
 * write it back with SetWindowLong. Another use is adding items to the menu returned by
 * GetSystemMenu.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MilaVia.Classes
{
    public class MMWin32
    {
      public const int WM_SYSCOMMAND = 0x112;
      public const int WM_COPYDATA = 0x4A;
      public const int GWL_EXSTYLE = -20;
      
      /// <summary>
      /// Extended-style bits, used with GWL_EXSTYLE. WS_EX_APPWINDOW shares its value with
      /// WS_SIZEBOX, which belongs to the ordinary style word, so the two must not be mixed.
      /// </summary>
      public const int WS_EX_TOOLWINDOW = 0x00000080;
      public const int WS_EX_APPWINDOW  = 0x00040000;
      public const int WS_SIZEBOX = 0x00040000;
      private const int WS_BORDER = 0x00800000;
      
      /// <summary>
      /// Passed to SystemParametersInfo. The wallpaper action takes the image path as pvParam, and
      /// the update flag writes the change into the user profile.
      /// </summary>
      public static uint SPI_SETDESKWALLPAPER = 20;       //(0x0014);
      public static uint SPIF_UPDATEINIFILE = 0x01;

      public const int MF_SEPARATOR = 0x0A00;
      public const uint MF_STRING = 0x0000;
      public const uint MF_DISABLED = 0x0002;
      public const uint MF_UNCHECKED = 0x0000;
      public const uint MF_CHECKED = 0x0008;
      public const uint MF_POPUP = 0x0010;

      public const int IDM_TRANSLATE_STRINGS = 1001;

      /// <summary>
      /// Payload for WM_COPYDATA: cbData is the byte count of the block lpData points to, and
      /// dwData carries a caller-chosen value.
      /// </summary>
      public struct COPYDATASTRUCT
      {
        public System.IntPtr dwData;
        public int cbData;
        public System.IntPtr lpData;
      }

      /// <summary>
      /// Overload taking the struct by reference for WM_COPYDATA; the other SendMessage overload
      /// passes plain integers.
      /// </summary>
      [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
      public extern static System.IntPtr SendMessage(System.IntPtr hWnd, uint Msg, uint wParam, ref COPYDATASTRUCT lParam);


      [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetProp")]
      public static extern System.IntPtr GetProp(System.IntPtr hwnd, string lpString);


      [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetProp")]
      public static extern int SetProp(System.IntPtr hwnd, string lpString, int hData);


      [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "RemoveProp")]
      public static extern System.IntPtr RemoveProp(System.IntPtr hwnd, string lpString); 


      /// <summary>
      /// bufferSize is the StringBuilder's capacity including the terminating null, and the return
      /// value is the number of characters copied.
      /// </summary>
      [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetWindowText")]
      public static extern int GetWindowText(int hwnd, System.Text.StringBuilder lpString, uint bufferSize);


      /// <summary>
      /// Calls the callback once per top-level window until it returns zero.
      /// </summary>
      [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "EnumWindows")]
      public static extern int EnumWindows(EnumWindowsProc callback, int lParam);
      public delegate int EnumWindowsProc(System.IntPtr hwnd, int lParam);


      [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
      public static extern int SendMessage(System.IntPtr hwnd, int msg, int wparam, int lparam);

      [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
      public static extern int SystemParametersInfo(uint uiAction, uint uiParam, string pvParam, uint fWinIni);


      [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetWindowLong", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
      public static extern int GetWindowLong(IntPtr hWnd, int nIndex);


      [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetWindowLong", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
      public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

      
      /// <summary>
      /// A zero bRevert returns the window menu for changes; a nonzero value resets it to the
      /// default.
      /// </summary>
      [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
      public static extern int GetSystemMenu(int hwnd, int bRevert);
      
      
      [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "AppendMenu")]
      public static extern int AppendMenu(int hMenu, uint Flags, int IDNewItem,  string lpNewItem);
      
      
      [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "InsertMenu")]
      public static extern int InsertMenu(int hMenu, int Position, uint Flags, int NewId, string Item);

      
      [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "CreatePopupMenu")]
      public static extern int CreatePopupMenu();

      
      [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "CheckMenuItem")]
      public static extern int CheckMenuItem(int hwnd, int Position, uint Flags);
    }
}
