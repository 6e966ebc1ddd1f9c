/*
 * Loads game configuration from XML files under TextureManager's base path. Plane types are read
 * once when the singleton is created, and per-level map data is read on request. Map loading reads
 * the map image name, builds airports and registers them with GameMap and AirPortManager, and
 * fills the list of control position pairs. Decimal attributes are parsed with the en-US culture,
 * so a '.' separator works whatever the device culture.
 */
namespace FlightCommander
{
    using Cocos2d;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    class GameSetting
    {
        // g_MapSetting file
        public readonly string[] MapSettingFile = { "grassMap", "dustMap" };

        const string PlaneSettingFile = @"Resource\xml\PlaneSetting.xml";

        // plane config data
        Dictionary<ePortType, PlaneData> planeDataSet = new Dictionary<ePortType, PlaneData>();

        // m_ControlPosList in control mode
        List<ControlPos> controlList = new List<ControlPos>();

        // Builds a new CultureInfo for the English (United States) culture
        CultureInfo xmlCulture = new CultureInfo("en-US");

        private GameSetting()
        {
            LoadPlaneData();
        }

        /// <summary>
        /// The static initializer builds the instance and so reads PlaneSetting.xml on first use of
        /// the class. A missing or malformed file surfaces as a TypeInitializationException.
        /// </summary>
        private static GameSetting instance = new GameSetting();
        public static GameSetting Instance
        {
            get
            {
                return instance;
            }
        }

        public Dictionary<ePortType, PlaneData> PlaneDataSet
        {
            get
            {
                return planeDataSet;
            }
        }

        // map image file name, equal with air port right side
        public string MapImageFile
        {
            get;
            set;
        }

        /// <summary>
        /// An nLevel outside 0 to 1 throws IndexOutOfRangeException before any file is opened.
        /// </summary>
        public void LoadLevelData(int nLevel)
        {
            LoadMapData(@"Resource\xml\" + MapSettingFile[nLevel] + ".xml");
        }

        public List<ControlPos> ControlPosList
        {
            get
            {
                return controlList;
            }
        }

        public struct ControlPos
        {
            public CGPoint pos1, pos2;
        }


        // method load plane config data
        void LoadPlaneData()
        {
            XDocument xDocument;

            using (StreamReader streamReader = new StreamReader(TextureManager.Instance.BasePath + PlaneSettingFile))
            {
                xDocument = XDocument.Load(streamReader);
            }

            // Each Plane element needs PortType, TexName and Speed; a missing attribute throws
            // NullReferenceException at .Value. PortType is matched ignoring case, and a later
            // element with the same type replaces the earlier one.
            var selected =
                from el in xDocument.Descendants("Plane")
                select el;
            foreach (var node in selected)
            {
                PlaneData pd = new PlaneData();
                pd.PortType = (ePortType)Enum.Parse(typeof(ePortType), node.Attribute("PortType").Value, true);
                pd.TexName = node.Attribute("TexName").Value;
                pd.Speed = float.Parse(node.Attribute("Speed").Value, xmlCulture);

                planeDataSet[pd.PortType] = pd;
            }
        }

        void LoadMapData(string mapFile)
        {
            XDocument xDocument;

            using (StreamReader streamReader = new StreamReader(TextureManager.Instance.BasePath + mapFile))
            {
                xDocument = XDocument.Load(streamReader);
            }

            // Only the first Map element's MapFileName is used; any further Map elements are
            // ignored.
            var mapSel =
                from el in xDocument.Descendants("Map")
                select el;

            // need only one element
            foreach (var node in mapSel)
            {
                MapImageFile = node.Attribute("MapFileName").Value;
                break;
            }

            var portSel =
                from el in xDocument.Descendants("AirPort")
                select el;

            foreach (var node in portSel)
            {
                AirPort ap = new AirPort();
                ap.PortType = (ePortType)Enum.Parse(typeof(ePortType), node.Attribute("PortType").Value, true);
                string str = node.Attribute("TexName").Value;
                ap.PortTex = Sprite.SpriteWithFile(@"Resource\airport\" + str);
                // Round ports keep their default rotation; every other port type must carry a
                // PortAngle attribute.
                if (ap.PortType != ePortType.eRound)
                {
                    float tmp = float.Parse(node.Attribute("PortAngle").Value, xmlCulture);
                    ap.PortTex.Rotation = tmp;
                }

                // Positions are whole numbers parsed with the current culture, unlike the float
                // attributes, which use the fixed culture.
                int tmp1 = int.Parse(node.Attribute("PortPosX").Value);
                int tmp2 = int.Parse(node.Attribute("PortPosY").Value);
                // debug
                if (Director.Instance.WindowSize.Height == 640)
                {
                    // On a window 640 high, every Y is moved down by 80, both here and for the
                    // control positions below.
                    tmp2 -= 80;
                }

                // The sprite is added to GameMap at z-order 1 but hidden, and PortPos keeps the
                // same point. Ports are appended to AirPortManager's list, which this method does
                // not clear.
                ap.PortTex.Position = ap.PortPos = new CGPoint(tmp1, tmp2);
                GameMap.Instance.AddChild(ap.PortTex, 1);
                ap.PortTex.Visible = false;
                float tmp3 = float.Parse(node.Attribute("PortDirX").Value, xmlCulture);
                float tmp4 = float.Parse(node.Attribute("PortDirY").Value, xmlCulture);
                ap.PortDir = new CGPoint(tmp3, tmp4);
                ap.PortRange = float.Parse(node.Attribute("PortRange").Value, xmlCulture);
                AirPortManager.Instance.PortList.Add(ap);
            }

            // control mode
            controlList.Clear();
            // The control list is cleared just above, so each map load replaces it. Each Pos
            // element gives one pair of points.
            var controlSel =
                from el in xDocument.Descendants("Pos")
                select el;

            foreach (var node in controlSel)
            {
                float posx1 = float.Parse(node.Attribute("PosX1").Value, xmlCulture);
                float posy1 = float.Parse(node.Attribute("PosY1").Value, xmlCulture);
                float posx2 = float.Parse(node.Attribute("PosX2").Value, xmlCulture);
                float posy2 = float.Parse(node.Attribute("PosY2").Value, xmlCulture);
                // debug
                if (Director.Instance.WindowSize.Height == 640)
                {
                    posy1 -= 80;
                    posy2 -= 80;
                }
                ControlPos cp;
                cp.pos1 = new CGPoint(posx1, posy1);
                cp.pos2 = new CGPoint(posx2, posy2);
                controlList.Add(cp);
            }
        }

    }

}
