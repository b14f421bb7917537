/*
 * Shows a standard message box with replaceable button captions by installing a CBT hook on the
 * current thread only for the duration of MessageBox.Show. When the hook sees the dialog being
 * activated, it rewrites the text of each button whose caption property is non-null, addressing
 * the buttons by their standard dialog item IDs. Null captions keep the system text. The hook
 * handle and delegate live in static fields, so all instances share them and they describe the
 * most recently installed hook.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalviDex.Controls
{
    public class CMessageBox
    {
        #region structs / delegates

        private delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        #endregion

        #region win32 calls

        [DllImport("kernel32.dll")]
        static extern uint GetCurrentThreadId();

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        static extern bool SetDlgItemText(IntPtr hWnd, int nIDDlgItem, string lpString);

        #endregion

        #region constants

        const long WH_CBT = 5;
        const long HCBT_ACTIVATE = 5;
        /// <summary>
        /// These are the item IDs the system message box gives its buttons, matching IDOK through
        /// IDNO.
        /// </summary>
        const int ID_BUT_OK = 1;
        const int ID_BUT_CANCEL = 2;
        const int ID_BUT_ABORT = 3;
        const int ID_BUT_RETRY = 4;
        const int ID_BUT_IGNORE = 5;
        const int ID_BUT_YES = 6;
        const int ID_BUT_NO = 7;

        #endregion

        #region members

        public string BUT_OK { get; set; }
        public string BUT_CANCEL { get; set; }
        public string BUT_ABORT { get; set; }
        public string BUT_RETRY { get; set; }
        public string BUT_IGNORE { get; set; }
        public string BUT_YES { get; set; }
        public string BUT_NO { get; set; }
        /// <summary>
        /// Holding the delegate in a field stops it from being garbage-collected while native code
        /// still calls it through the installed hook.
        /// </summary>
        private static HookProc dlgHookProc;
        private static int _hook;

        #endregion

        #region methods

        public CMessageBox()
        {
        }

        /// <summary>
        /// For HCBT_ACTIVATE, wParam is the handle of the window being activated, here the message
        /// box, so SetDlgItemText can address its buttons by ID. An ID that the chosen
        /// MessageBoxButtons does not include has no matching item, so that caption simply does not
        /// appear. A negative nCode is passed straight on without processing, as the hook protocol
        /// requires.
        /// </summary>
        private int DialogHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode < 0)
            {
                return CallNextHookEx(_hook, nCode, wParam, lParam);
            }
            if (nCode == HCBT_ACTIVATE)
            {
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
            // The delegate is bound to this instance, so this instance's caption properties are
            // the ones applied.
            dlgHookProc = new HookProc(DialogHookProc);
            // Passing the current thread ID with a null module handle limits the hook to this
            // thread, which is where MessageBox.Show creates its dialog.
            _hook = SetWindowsHookEx((int)WH_CBT, dlgHookProc, (IntPtr)0, (int)GetCurrentThreadId());

            DialogResult result = MessageBox.Show(text, caption, buttons, icon);
            // Unhooking as soon as the box closes keeps later dialogs on this thread from having
            // their buttons renamed.
            UnhookWindowsHookEx(_hook);
            return result;
        }

        #endregion
    }
}
