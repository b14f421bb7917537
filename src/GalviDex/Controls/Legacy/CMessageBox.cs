/*
 * Shows a standard MessageBox whose button captions can be replaced through the BUT_ properties.
 * Show installs a CBT hook on the calling thread and then calls MessageBox.Show, which blocks
 * while the dialog runs. When the dialog window is activated, DialogHookProc writes each non-null
 * caption into the matching button, and the hook is removed once the dialog returns.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GalviDex.Base;
  
  namespace GalviDex.Controls
  {
    public class CMessageBox
    {
      /// <summary>
      /// Signature of the callback passed to SetWindowsHookEx. Keeping the instance in a static
      /// field keeps the delegate reachable while native code holds a pointer to it.
      /// </summary>
      delegate int HookProc(int nCode, System.IntPtr wParam, System.IntPtr lParam);
      //Member: HookProc as HookProc type
      static HookProc dlgHookProc;

      /// <summary>
      /// WH_CBT and HCBT_ACTIVATE are the Win32 CBT hook type and activation code. The ID_BUT_
      /// values are the standard dialog button control IDs, IDOK through IDNO.
      /// </summary>
      private const long WH_CBT = 5;
      private const long HCBT_ACTIVATE = 5;
      private const int ID_BUT_OK = 1;
      private const int ID_BUT_CANCEL = 2;
      private const int ID_BUT_ABORT = 3;
      private const int ID_BUT_RETRY = 4;
      private const int ID_BUT_IGNORE = 5;
      private const int ID_BUT_YES = 6;
      private const int ID_BUT_NO = 7;
        

      /// <summary>
      /// Handle returned by SetWindowsHookEx. It is static, so all instances share it and it holds
      /// the most recently installed hook.
      /// </summary>
      static int _hook;

    
      [DllImport("kernel32.dll")]
      private static extern uint GetCurrentThreadId();
    
      [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
      private static extern int CallNextHookEx(int idHook, int nCode, System.IntPtr wParam, System.IntPtr lParam);

      //Unhook the Hook if completed
      [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
      private static extern bool UnhookWindowsHookEx(int idHook);

      [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
      private static extern int SetWindowsHookEx(int idHook, HookProc lpfn, System.IntPtr hInstance, int threadId);

      [DllImport("user32.dll")]
      private static extern bool SetDlgItemText(System.IntPtr hWnd, int nIDDlgItem, string lpString);
		#region property text

		public string BUT_OK {get;set;}

		public string BUT_CANCEL {get;set;}

		public string BUT_ABORT {get;set;}

		public string BUT_RETRY {get;set;}

		public string BUT_IGNORE {get;set;}

		public string BUT_YES {get;set;}

		public string BUT_NO {get;set;}

		#endregion

      
      /// <summary>
      /// For HCBT_ACTIVATE, wParam is the handle of the window being activated, so SetDlgItemText
      /// targets the message box's own buttons. A null property leaves that button's default
      /// caption, and every call is passed on through CallNextHookEx.
      /// </summary>
      private int DialogHookProc(int nCode, System.IntPtr wParam, System.IntPtr lParam)
      {
        //1. negative codes are passed on unprocessed
        if (nCode < 0)
          return CallNextHookEx(_hook, nCode, wParam, lParam);
        
        //2. if the window is activated
        if (nCode == HCBT_ACTIVATE)
        {
          //change button text
          if (BUT_OK != null)
            SetDlgItemText(wParam, ID_BUT_OK, BUT_OK);

          if (BUT_CANCEL != null)
            SetDlgItemText(wParam, ID_BUT_CANCEL, BUT_CANCEL);

          if (BUT_ABORT != null)
            SetDlgItemText(wParam, ID_BUT_ABORT, BUT_ABORT);

          if (BUT_RETRY != null)
            SetDlgItemText(wParam, ID_BUT_RETRY, BUT_RETRY);

          if (BUT_IGNORE != null)
            SetDlgItemText(wParam, ID_BUT_IGNORE, BUT_IGNORE);

          if (BUT_YES != null)
            SetDlgItemText(wParam, ID_BUT_YES, BUT_YES);

          if (BUT_NO != null)
            SetDlgItemText(wParam, ID_BUT_NO, BUT_NO);
        }
        
        return CallNextHookEx(_hook, nCode, wParam, lParam);
      }
      
      public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
      {
        //Enable the hook 
        dlgHookProc = new HookProc (this.DialogHookProc);
        // An hInstance of 0 together with the current thread id limits the hook to this thread.
        _hook = SetWindowsHookEx((int)WH_CBT, dlgHookProc, (System.IntPtr)0, (int)GetCurrentThreadId());
        DialogResult result=MessageBox.Show(text, caption, buttons, icon);
        
        //disable the Hook 
        UnhookWindowsHookEx(_hook);
        return result; 
      }
    }
  }
