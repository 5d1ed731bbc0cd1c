// Stand-in for SharpDevelop's add-in core (ICSharpCode.Core): the add-in tree read from .addin files,
// commands, conditions, tool bars, menus, string resources, messages and logging.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;

namespace ICSharpCode.Core
{
    public abstract class AbstractMenuCommand
    {
        private object m_Owner;

        public object Owner
        {
            get
            {
                return m_Owner;
            }
            set
            {
                m_Owner = value;
            }
        }

        public abstract void Run();
    }

    public interface IConditionEvaluator
    {
        bool IsValid(object caller, Condition condition);
    }

    public class Condition
    {
        private string m_Name;

        internal Condition(XmlElement element)
        {
            m_Name = element.GetAttribute("name");
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
        }
    }

    public static class AddInTree
    {
        private static List<XmlElement> m_Paths = new List<XmlElement>();
        private static List<Assembly> m_Assemblies = new List<Assembly>();
        private static Dictionary<string, IConditionEvaluator> m_Evaluators = new Dictionary<string, IConditionEvaluator>();

        public static void Load(string addInFile)
        {
            XmlDocument document = new XmlDocument();
            document.Load(addInFile);
            string folder = Path.GetDirectoryName(Path.GetFullPath(addInFile));
            foreach (XmlElement import in document.SelectNodes("/AddIn/Runtime/Import"))
            {
                m_Assemblies.Add(Assembly.LoadFrom(Path.Combine(folder, import.GetAttribute("assembly"))));
                foreach (XmlElement evaluator in import.SelectNodes("ConditionEvaluator"))
                {
                    m_Evaluators[evaluator.GetAttribute("name")] = (IConditionEvaluator)CreateObject(evaluator.GetAttribute("class"));
                }
            }
            foreach (XmlElement path in document.SelectNodes("/AddIn/Path"))
            {
                m_Paths.Add(path);
            }
        }

        public static bool ExistsTreeNode(string path)
        {
            foreach (XmlElement element in m_Paths)
            {
                if (element.GetAttribute("name") == path)
                {
                    return true;
                }
            }
            return false;
        }

        public static List<object> CreateObjects(string path)
        {
            List<object> objects = new List<object>();
            foreach (XmlElement element in GetChildren(path))
            {
                if (element.HasAttribute("class"))
                {
                    objects.Add(CreateObject(element.GetAttribute("class")));
                }
            }
            return objects;
        }

        // The child elements of every <Path> with this name.
        internal static List<XmlElement> GetChildren(string path)
        {
            List<XmlElement> children = new List<XmlElement>();
            foreach (XmlElement element in m_Paths)
            {
                if (element.GetAttribute("name") == path)
                {
                    children.AddRange(ChildElements(element));
                }
            }
            return children;
        }

        internal static List<XmlElement> ChildElements(XmlElement parent)
        {
            List<XmlElement> children = new List<XmlElement>();
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement)
                {
                    children.Add((XmlElement)node);
                }
            }
            return children;
        }

        internal static object CreateObject(string className)
        {
            List<Assembly> assemblies = new List<Assembly>(m_Assemblies);
            assemblies.Add(typeof(AddInTree).Assembly);
            foreach (Assembly assembly in assemblies)
            {
                Type type = assembly.GetType(className);
                if (type != null)
                {
                    return Activator.CreateInstance(type, true);
                }
            }
            throw new TypeLoadException("Class not found: " + className);
        }

        // null when no evaluator of that name was registered.
        internal static IConditionEvaluator GetEvaluator(string name)
        {
            IConditionEvaluator evaluator;
            m_Evaluators.TryGetValue(name, out evaluator);
            return evaluator;
        }
    }

    public static class ToolbarService
    {
        public static ToolStrip[] CreateToolbars(object owner, string path)
        {
            List<ToolStrip> toolStrips = new List<ToolStrip>();
            foreach (XmlElement group in AddInTree.GetChildren(path))
            {
                ToolStrip toolStrip = new ToolStrip();
                toolStrip.Items.AddRange(MenuService.BuildItems(owner, AddInTree.ChildElements(group), new List<Condition>(), true));
                toolStrips.Add(toolStrip);
            }
            foreach (ToolStrip toolStrip in toolStrips)
            {
                UpdateToolbar(toolStrip);
            }
            return toolStrips.ToArray();
        }

        public static void UpdateToolbar(ToolStrip toolStrip)
        {
            MenuService.UpdateItems(toolStrip.Items);
        }
    }

    public static class MenuService
    {
        public static ContextMenuStrip CreateContextMenu(object owner, string path)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.AddRange(BuildItems(owner, AddInTree.GetChildren(path), new List<Condition>(), false));
            menu.Opening += new System.ComponentModel.CancelEventHandler(Menu_Opening);
            return menu;
        }

        public static ToolStripItem[] CreateMenuItems(object owner, string path)
        {
            return BuildItems(owner, AddInTree.GetChildren(path), new List<Condition>(), false);
        }

        // The one item builder for tool bars, context menus and the main menu. <Condition> elements
        // (any depth) add their condition to the items inside them.
        internal static ToolStripItem[] BuildItems(object owner, List<XmlElement> elements, List<Condition> conditions, bool toolbar)
        {
            List<ToolStripItem> items = new List<ToolStripItem>();
            foreach (XmlElement element in elements)
            {
                List<XmlElement> children = AddInTree.ChildElements(element);
                if (element.Name == "Condition")
                {
                    List<Condition> inner = new List<Condition>(conditions);
                    inner.Add(new Condition(element));
                    items.AddRange(BuildItems(owner, children, inner, toolbar));
                    continue;
                }
                ToolStripItem item;
                // The type attribute is not read: every element becomes a tool bar button or a
                // menu item, so no separators or other item kinds are built, unlike SharpDevelop,
                // which builds each item by its type.
                if (toolbar)
                {
                    item = new ToolStripButton(element.GetAttribute("label"));
                }
                else
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(element.GetAttribute("label"));
                    if (children.Count > 0)
                    {
                        menuItem.DropDownItems.AddRange(BuildItems(owner, children, new List<Condition>(), false));
                    }
                    item = menuItem;
                }
                item.Name = element.GetAttribute("id");
                item.Tag = new ItemInfo(owner, conditions, element.GetAttribute("class"));
                if (element.HasAttribute("class"))
                {
                    item.Click += new EventHandler(Item_Click);
                }
                items.Add(item);
            }
            return items.ToArray();
        }

        internal static void UpdateItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                ItemInfo info = item.Tag as ItemInfo;
                if (info != null)
                {
                    // A failing condition always disables the item here. The condition's action
                    // attribute is ignored, whereas SharpDevelop can also hide the item or leave
                    // it as it is.
                    item.Enabled = info.IsValid();
                }
            }
        }

        private static void Menu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UpdateItems(((ContextMenuStrip)sender).Items);
        }

        private static void Item_Click(object sender, EventArgs e)
        {
            ((ItemInfo)((ToolStripItem)sender).Tag).Run();
        }

        // What an item needs after it is built: its owner, the conditions around it, its command.
        private class ItemInfo
        {
            private object m_Owner;
            private List<Condition> m_Conditions;
            private string m_ClassName;

            public ItemInfo(object owner, List<Condition> conditions, string className)
            {
                m_Owner = owner;
                m_Conditions = conditions;
                m_ClassName = className;
            }

            // A new command per click.
            public void Run()
            {
                AbstractMenuCommand command = (AbstractMenuCommand)AddInTree.CreateObject(m_ClassName);
                command.Owner = m_Owner;
                command.Run();
            }

            // Valid when every registered evaluator says so; an unknown evaluator name counts as valid.
            public bool IsValid()
            {
                foreach (Condition condition in m_Conditions)
                {
                    IConditionEvaluator evaluator = AddInTree.GetEvaluator(condition.Name);
                    if (evaluator != null && !evaluator.IsValid(m_Owner, condition))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }

    public static class ResourceService
    {
        private static List<ResourceManager> m_Managers = new List<ResourceManager>();

        public static void RegisterStrings(string baseResourceName, Assembly assembly)
        {
            m_Managers.Add(new ResourceManager(baseResourceName, assembly));
        }

        public static string GetString(string name)
        {
            foreach (ResourceManager manager in m_Managers)
            {
                string value = manager.GetString(name);
                if (value != null)
                {
                    return value;
                }
            }
            // A missing string gives back its own name here, where SharpDevelop's ResourceService
            // throws ResourceNotFoundException.
            return name;
        }

        // The client's icons are blank placeholders.
        public static Bitmap GetIcon(string name)
        {
            return new Bitmap(16, 16);
        }
    }

    public static class MessageService
    {
        /// <summary>
        /// Set only by tests: when not null, every question is answered by it and every shown
        /// message or error is passed to it instead of a message box.
        /// </summary>
        public static Converter<string, bool> TestHook;

        public static bool AskQuestion(string question)
        {
            return AskQuestion(question, "询问");
        }

        public static bool AskQuestion(string question, string caption)
        {
            if (TestHook != null)
            {
                return TestHook(question);
            }
            return MessageBox.Show(question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static void ShowMessage(string message)
        {
            Show(message, "提示", MessageBoxIcon.Information);
        }

        public static void ShowError(string message)
        {
            Show(message, "错误", MessageBoxIcon.Error);
        }

        private static void Show(string message, string caption, MessageBoxIcon icon)
        {
            if (TestHook != null)
            {
                TestHook(message);
                return;
            }
            MessageBox.Show(message, caption, MessageBoxButtons.OK, icon);
        }
    }

    public static class LoggingService
    {
        public static void Error(object message)
        {
            // Writes to standard error; SharpDevelop's LoggingService passes the message to
            // log4net instead.
            Console.Error.WriteLine(message);
        }
    }
}
