// Stand-in for the surveillance client's host program: loads the add-in tree, logs in, runs the login
// commands and shows the workbench with its main menu; closing the window logs out.
using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;

namespace Stubs
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            foreach (string addInFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.addin"))
            {
                AddInTree.Load(addInFile);
            }
            ModuleManager.Instance.Login();
            foreach (object loginObject in AddInTree.CreateObjects("/Galnolio/Login"))
            {
                AbstractMenuCommand command = loginObject as AbstractMenuCommand;
                if (command != null)
                {
                    command.Run();
                }
            }
            DefaultWorkbench workbench = WorkbenchSingleton.Workbench;
            workbench.MainMenu.Items.AddRange(MenuService.CreateMenuItems(workbench, "/Galnolio/Workbench/MainMenu"));
            workbench.FormClosing += new FormClosingEventHandler(Workbench_FormClosing);
            Application.Run(workbench);
        }

        private static void Workbench_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !ModuleManager.Instance.Logout();
        }
    }
}
