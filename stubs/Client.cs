// Stand-in for the video-surveillance client (TORTAVIA.*): its command base, login and logout, the device
// model (read from Devices.xml at login), the device icons and the device tree helpers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.ZalneDex.Module.Collection;
using TORTAVIA.ZalneDex.Module.Entity;
using TORTAVIA.ZalneDex.Utility;

namespace TORTAVIA.NetView.AddIn
{
    public abstract class CatchedExceptionCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            try
            {
                InternalRun();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex.ToString());
                MessageService.ShowError(ex.Message);
            }
        }

        protected abstract void InternalRun();
    }
}

namespace TORTAVIA.NetView.Module
{
    public class LogoutingEventArgs : EventArgs
    {
        private bool m_Cancel;
        private bool m_BeenPopuped;

        public bool Cancel
        {
            get
            {
                return m_Cancel;
            }
            set
            {
                m_Cancel = value;
            }
        }

        public bool BeenPopuped
        {
            get
            {
                return m_BeenPopuped;
            }
            set
            {
                m_BeenPopuped = value;
            }
        }
    }

    public class ModuleManager
    {
        private static ModuleManager m_Instance = new ModuleManager();
        private List<Office> m_Offices = new List<Office>();
        private List<Route> m_Routes = new List<Route>();

        public event EventHandler<LogoutingEventArgs> Logouting;
        public event EventHandler<EventArgs> Logouted;

        public static ModuleManager Instance
        {
            get
            {
                return m_Instance;
            }
        }

        // The logged-in top-level offices and routes.
        internal List<Office> Offices
        {
            get
            {
                return m_Offices;
            }
        }

        internal List<Route> Routes
        {
            get
            {
                return m_Routes;
            }
        }

        public void Login()
        {
            m_Offices.Clear();
            m_Routes.Clear();
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Devices.xml"));
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node.Name == "Office")
                {
                    m_Offices.Add(ReadOffice((XmlElement)node));
                }
                else if (node.Name == "Route")
                {
                    m_Routes.Add(ReadRoute((XmlElement)node));
                }
            }
        }

        public bool Logout()
        {
            LogoutingEventArgs e = new LogoutingEventArgs();
            if (Logouting != null)
            {
                Logouting(this, e);
            }
            if (e.Cancel)
            {
                return false;
            }
            if (Logouted != null)
            {
                Logouted(this, EventArgs.Empty);
            }
            return true;
        }

        private static void ReadIDName(SubItem item, XmlElement element)
        {
            item.ID = element.GetAttribute("id");
            item.Name = element.GetAttribute("name");
        }

        private static Office ReadOffice(XmlElement element)
        {
            Office office = new Office();
            ReadIDName(office, element);
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.Name == "Office")
                {
                    office.Items.Add(ReadOffice((XmlElement)node));
                }
                else if (node.Name == "Encoder")
                {
                    office.Items.Add(ReadEncoder((XmlElement)node));
                }
            }
            return office;
        }

        // <Camera query="false"> has no Query permission; <Device> is a device that is not a camera.
        private static EncoderDevice ReadEncoder(XmlElement element)
        {
            EncoderDevice encoder = new EncoderDevice();
            ReadIDName(encoder, element);
            foreach (XmlNode node in element.ChildNodes)
            {
                Device device = null;
                if (node.Name == "Camera")
                {
                    CameraDevice camera = new CameraDevice();
                    camera.Permission[Permission.Query] = ((XmlElement)node).GetAttribute("query") != "false";
                    device = camera;
                }
                else if (node.Name == "Device")
                {
                    device = new Device();
                }
                if (device != null)
                {
                    ReadIDName(device, (XmlElement)node);
                    MasterRelation relation = new MasterRelation();
                    relation.ID = encoder.ID + "/" + device.ID;
                    relation.Name = device.Name;
                    relation.ChildDevice = device;
                    encoder.Children.Add(relation);
                }
            }
            return encoder;
        }

        private static Route ReadRoute(XmlElement element)
        {
            Route route = new Route();
            ReadIDName(route, element);
            route.CmsType = (CmsRelation)Enum.Parse(typeof(CmsRelation), element.GetAttribute("cms"));
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.Name == "Office")
                {
                    route.RootOffice = ReadOffice((XmlElement)node);
                }
                else if (node.Name == "Route")
                {
                    route.ChildrenRoutes.Add(ReadRoute((XmlElement)node));
                }
            }
            return route;
        }
    }
}

namespace TORTAVIA.ZalneDex.Module.Entity
{
    // Devices (and every other item) are equal when their IDs are.
    public class SubItem
    {
        private string m_ID;
        private string m_Name;

        public string ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public override bool Equals(object obj)
        {
            SubItem other = obj as SubItem;
            return other != null && other.ID == m_ID;
        }

        public override int GetHashCode()
        {
            return m_ID == null ? 0 : m_ID.GetHashCode();
        }
    }

    // Items: its sub-offices and encoders.
    public class Office : SubItem
    {
        private IDNameCollection<SubItem> m_Items = new IDNameCollection<SubItem>();

        public IDNameCollection<SubItem> Items
        {
            get
            {
                return m_Items;
            }
        }
    }

    public class Device : SubItem
    {
    }

    // Children: its MasterRelations, one per attached device.
    public class EncoderDevice : Device
    {
        private IDNameCollection<SubItem> m_Children = new IDNameCollection<SubItem>();

        public IDNameCollection<SubItem> Children
        {
            get
            {
                return m_Children;
            }
        }
    }

    public class MasterRelation : SubItem
    {
        private Device m_ChildDevice;

        public Device ChildDevice
        {
            get
            {
                return m_ChildDevice;
            }
            set
            {
                m_ChildDevice = value;
            }
        }
    }

    public class CameraDevice : Device
    {
        private CameraPermission m_Permission = new CameraPermission();

        public CameraPermission Permission
        {
            get
            {
                return m_Permission;
            }
        }
    }

    // A camera has every permission unless the device data takes one away.
    public class CameraPermission
    {
        private List<Permission> m_Denied = new List<Permission>();

        public bool this[Permission permission]
        {
            get
            {
                return !m_Denied.Contains(permission);
            }
            internal set
            {
                m_Denied.Remove(permission);
                if (!value)
                {
                    m_Denied.Add(permission);
                }
            }
        }
    }

    public enum Permission
    {
        Query
    }

    public enum CmsRelation
    {
        CMS,
        MMS
    }

    public class Route : SubItem
    {
        private Office m_RootOffice;
        private List<Route> m_ChildrenRoutes = new List<Route>();
        private CmsRelation m_CmsType;

        // The route's name.
        public string RouteName
        {
            get
            {
                return Name;
            }
        }

        public Office RootOffice
        {
            get
            {
                return m_RootOffice;
            }
            set
            {
                m_RootOffice = value;
            }
        }

        public List<Route> ChildrenRoutes
        {
            get
            {
                return m_ChildrenRoutes;
            }
        }

        public CmsRelation CmsType
        {
            get
            {
                return m_CmsType;
            }
            set
            {
                m_CmsType = value;
            }
        }
    }
}

namespace TORTAVIA.ZalneDex.Module.Collection
{
    public class IDNameCollection<T> : List<T> where T : SubItem
    {
        public ICollection<U> GetItems<U>() where U : T
        {
            List<U> items = new List<U>();
            foreach (T item in this)
            {
                if (item is U)
                {
                    items.Add(item as U);
                }
            }
            return items;
        }
    }
}

namespace TORTAVIA.ZalneDex.Module
{
    public static class ModuleManagerHelper
    {
        public static ICollection<T> GetItems<T>(Office office) where T : SubItem
        {
            List<T> items = new List<T>();
            foreach (SubItem item in GetItems(office, typeof(T)))
            {
                items.Add((T)item);
            }
            return items;
        }

        // The items of that type anywhere beneath the office: sub-offices, encoders and the devices
        // of the encoders' MasterRelations.
        public static IDNameCollection<SubItem> GetItems(Office office, Type type)
        {
            IDNameCollection<SubItem> items = new IDNameCollection<SubItem>();
            Collect(office, type, items);
            return items;
        }

        private static void Collect(Office office, Type type, IDNameCollection<SubItem> items)
        {
            foreach (SubItem item in office.Items)
            {
                AddIfOfType(item, type, items);
                if (item is Office)
                {
                    Collect((Office)item, type, items);
                }
                else if (item is EncoderDevice)
                {
                    foreach (SubItem child in ((EncoderDevice)item).Children)
                    {
                        AddIfOfType(child, type, items);
                        if (child is MasterRelation)
                        {
                            AddIfOfType(((MasterRelation)child).ChildDevice, type, items);
                        }
                    }
                }
            }
        }

        private static void AddIfOfType(SubItem item, Type type, IDNameCollection<SubItem> items)
        {
            if (type.IsInstanceOfType(item))
            {
                items.Add(item);
            }
        }
    }
}

namespace TORTAVIA.ZalneDex.Utility
{
    public static class ImageListHelper
    {
        private static Type[] m_Types = new Type[] { typeof(Office), typeof(EncoderDevice), typeof(CameraDevice), typeof(Route) };
        private static ImageList m_ImageList16X16;

        // One blank placeholder image per type in m_Types.
        public static ImageList ImageList16X16
        {
            get
            {
                if (m_ImageList16X16 == null)
                {
                    m_ImageList16X16 = new ImageList();
                    foreach (Type type in m_Types)
                    {
                        m_ImageList16X16.Images.Add(new Bitmap(16, 16));
                    }
                }
                return m_ImageList16X16;
            }
        }

        // -1 (no image) for any other type.
        public static int GetImageIndex16X16(Type type)
        {
            return Array.IndexOf(m_Types, type);
        }

        public static int GetRouteImageIndex16X16()
        {
            return GetImageIndex16X16(typeof(Route));
        }
    }
}

namespace TORTAVIA.ZalneDex.UI.Client
{
    public static class TreeViewHelper
    {
        // Every node, depth first.
        public static IList<TreeNode> GetAllNodes(this TreeView treeView)
        {
            List<TreeNode> nodes = new List<TreeNode>();
            AddNodes(treeView.Nodes, nodes);
            return nodes;
        }

        // The logged-in offices with their sub-offices (no encoders or cameras), then the top-level
        // routes, left unfilled.
        public static void FillOfficeTreeAndRoute(this TreeView treeView, ImageList imageList)
        {
            treeView.ImageList = imageList != null ? imageList : ImageListHelper.ImageList16X16;
            treeView.Nodes.Clear();
            foreach (Office office in ModuleManager.Instance.Offices)
            {
                AddOffice(treeView.Nodes, office);
            }
            foreach (Route route in ModuleManager.Instance.Routes)
            {
                TreeNode node = treeView.Nodes.Add(route.RouteName);
                node.Tag = route;
                node.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
                node.SelectedImageIndex = node.ImageIndex;
            }
        }

        private static void AddNodes(TreeNodeCollection from, List<TreeNode> to)
        {
            foreach (TreeNode node in from)
            {
                to.Add(node);
                AddNodes(node.Nodes, to);
            }
        }

        private static void AddOffice(TreeNodeCollection nodes, Office office)
        {
            TreeNode node = nodes.Add(office.Name);
            node.Tag = office;
            node.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
            node.SelectedImageIndex = node.ImageIndex;
            foreach (Office child in office.Items.GetItems<Office>())
            {
                AddOffice(node.Nodes, child);
            }
        }
    }
}
