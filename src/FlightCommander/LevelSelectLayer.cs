/*
 * A level setup screen that lets the player choose one of two maps, switch two option flags, pick
 * a life count from 1 to 4, then start or go back. Mouse positions are converted into layer space
 * and hit-tested against fixed rectangles to give an eSelection value. Map switching, the option
 * toggles and the life changes act on press. Start and back act on release, and only if the
 * release lands on the region that was pressed. Animation callbacks clear and set bMapCanSelect,
 * which blocks map switching while the map sprites are moving.
 */
using System.Collections.Generic;
using Cocos2d;
using System.Windows.Forms;

namespace FlightCommander
{
    class LevelSelectLayer : Layer
    {
        //选择框架
        private Sprite myBack;
        //获取选择的贴图
        private Sprite mySelectTex;
        /// <summary>
        /// There is one sprite per life count, from 1 to 4, and all share one position. The HpCount
        /// setter keeps exactly one of them visible.
        /// </summary>
        Sprite[] myLifeTex = new Sprite[4];
        /// <summary>
        /// These are the two map previews. Index 0 or 1 matches nMapIndex.
        /// </summary>
        private Sprite[] myLevelTex = new Sprite[2];
        /// <summary>
        /// These are hit regions in layer space. GetSelection maps index i to eSelection value i +
        /// 1, so their order must follow the enum: back, start, map, eEmegence, eAirJam, HP add, HP
        /// delete.
        /// </summary>
        private CGRect[] selectRect = new CGRect[7];
        private Sprite myHookAirJam;
        private Sprite myHookEmegence;
        /// <summary>
        /// Highlight positions use the same indices as selectRect. Entry 2, the map, is left at its
        /// default because a map press shows no highlight. Entries 3 and 4 also place the two hook
        /// sprites.
        /// </summary>
        private CGPoint[] selecPos = new CGPoint[7];

        /// <summary>
        /// This holds the region under the last mouse press. It is compared again on release and
        /// then reset to eNone.
        /// </summary>
        private eSelection mySelection;
        /// <summary>
        /// Values 1 to 7 line up with selectRect indices 0 to 6. eSelectCount marks the upper bound
        /// in the sound check.
        /// </summary>
        enum eSelection
        {
            eNone,
            eBack,
            eStart,
            eMap,
            eEmegence,
            eAirJam,
            eHpAdd,
            eHpDel,
            eSelectCount,
        }
        /// <summary>
        /// This is cleared by LockInput and set by UnLockInput from animation callbacks. Only
        /// ShowMapSelect reads it, so the other regions still respond during animations.
        /// </summary>
        private bool bMapCanSelect = true;
        private bool bAirJam;
        private bool bEmegence;

        /// <summary>
        /// This is the chosen map, always 0 or 1. It is flipped by ShowMapSelect and copied into
        /// GameLevelData on start.
        /// </summary>
        int nMapIndex;

        /// <summary>
        /// It starts at 1 so that the setter's first call hides a valid index (0).
        /// </summary>
        int nHpCount = 1;
        /// <summary>
        /// HP数量控制
        /// </summary>
        public int HpCount
        {
            set
            {
                // The setter hides the old count's sprite first, clamps the new value to 1..4,
                // then shows the matching sprite. For example, at 4 an increment gives 5, which is
                // clamped back to 4, so the same sprite is hidden and shown again. The setter
                // needs myLifeTex filled before its first use.
                myLifeTex[nHpCount - 1].Visible = false;
                nHpCount = value;
                if (nHpCount > 4)
                {
                    nHpCount = 4;
                }
                if (nHpCount < 1)
                {
                    nHpCount = 1;
                }
                myLifeTex[nHpCount - 1].Visible = true;
            }
            get
            {
                return nHpCount;
            }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public LevelSelectLayer()
        {
            //设置框架信息
            selectRect[0] = new CGRect(-209, -211, 75, 165);
            selectRect[1] = new CGRect(-121, -281, 100, 200);
            selectRect[2] = new CGRect(-126, -61, 350, 350);

            selectRect[3] = new CGRect(197, -316, 40, 40);
            selectRect[4] = new CGRect(127, -316, 40, 40);

            selectRect[5] = new CGRect(68, -321, 35, 35);
            selectRect[6] = new CGRect(-12, -321, 35, 35);


            //设置选择框坐标
            selecPos[0] = new CGPoint(-179, -150);
            selecPos[1] = new CGPoint(-90, -210);

            selecPos[3] = new CGPoint(209, -297);
            selecPos[4] = new CGPoint(139, -297);
            selecPos[5] = new CGPoint(79, -300);
            selecPos[6] = new CGPoint(3, -300);

            //加载贴图
            myBack = Sprite.SpriteWithFile("Resource\\ui\\StartLayer\\mapSelectBack.jpg");
            AddChild(myBack);

            mySelectTex = Sprite.SpriteWithFile("Resource\\ui\\MainUI\\selected.png");
            AddChild(mySelectTex);
            // The highlight stays hidden until a press on back, start or an HP button.
            mySelectTex.Visible = false;

            //加载地图
            for (int i = 0; i < 2; i++)
            {
                myLevelTex[i] = Sprite.SpriteWithFile("Resource\\ui\\StartLayer\\map" + i + ".png");
                // Map 0 sits on the left at x = -40 and map 1 on the right at x = 40. The order
                // value 1 - i gives map 0 the value 1 and map 1 the value 0, matching the initial
                // nMapIndex of 0.
                if (i == 0)
                {
                    myLevelTex[i].Position = new CGPoint(-40, 100);
                }
                else
                {
                    myLevelTex[i].Position = new CGPoint(40, 100);
                }
                AddChild(myLevelTex[i], 1 - i);
            }

            //紧急突围
            myHookEmegence = Sprite.SpriteWithFile("Resource\\ui\\StartLayer\\hook.png");
            myHookEmegence.Position = selecPos[3];
            AddChild(myHookEmegence);
            // Both hooks start hidden, matching bEmegence and bAirJam, which start false.
            myHookEmegence.Visible = false;

            //空中突围
            myHookAirJam = Sprite.SpriteWithFile("Resource\\ui\\StartLayer\\hook.png");
            myHookAirJam.Position = selecPos[4];
            AddChild(myHookAirJam);
            myHookAirJam.Visible = false;


            for (int i = 0; i < 4; i++)
            {
                myLifeTex[i] = Sprite.SpriteWithFile("Resource\\ui\\StartLayer\\" + (i + 1) + ".png");
                myLifeTex[i].Position = new CGPoint(38, -298);
                AddChild(myLifeTex[i]);
                myLifeTex[i].Visible = false;
            }

            IsInputEnabled = true;
            // This must run after the life sprites exist, because the setter indexes myLifeTex.
            HpCount = 1;

            // Map 1's intro waits 0.3 s through a zero move, then swings 120 left and back four
            // times, with each leg lasting 0.2 to 0.5 s. The net displacement is zero, and the
            // whole run takes 3.1 s with map selection locked.
            Sequence map1 = Sequence.Actions(new CallFunction(new CallFunctionHandler(LockInput)), new MoveBy(0.3f, new CGPoint(0,0)), new MoveBy(0.2f, new CGPoint(-120, 0)), new MoveBy(0.2f, new CGPoint(120, 0)),
               new MoveBy(0.3f, new CGPoint(-120, 0)), new MoveBy(0.3f, new CGPoint(120, 0)), new MoveBy(0.4f, new CGPoint(-120, 0)), new MoveBy(0.4f, new CGPoint(120, 0)),
               new MoveBy(0.5f, new CGPoint(-120, 0)), new MoveBy(0.5f, new CGPoint(120, 0)), new CallFunction(new CallFunctionHandler(UnLockInput)));
            // Map 0 mirrors map 1's motion to the right over the same 3.1 s. The TopMap calls at
            // the far points swap the draw order so the maps appear to shuffle past each other.
            // The sequence ends on TopMap0, leaving map 0 in front, which agrees with nMapIndex 0.
            Sequence map2 = Sequence.Actions(new CallFunction(new CallFunctionHandler(LockInput)), new MoveBy(0.3f, new CGPoint(0, 0)), new MoveBy(0.2f, new CGPoint(120, 0)),new CallFunction(new CallFunctionHandler(TopMap1)), new MoveBy(0.2f, new CGPoint(-120, 0)),
              new MoveBy(0.3f, new CGPoint(120, 0)), new CallFunction(new CallFunctionHandler(TopMap0)),new MoveBy(0.3f, new CGPoint(-120, 0)), new MoveBy(0.4f, new CGPoint(120, 0)), new CallFunction(new CallFunctionHandler(TopMap1)),new MoveBy(0.4f, new CGPoint(-120, 0)),
              new MoveBy(0.5f, new CGPoint(120, 0)),new CallFunction(new CallFunctionHandler(TopMap0)), new MoveBy(0.5f, new CGPoint(-120, 0)), new CallFunction(new CallFunctionHandler(UnLockInput)));


            myLevelTex[0].RunAction(map2);
            myLevelTex[1].RunAction(map1);
        }

        /// <summary>
        /// Handler callbacks must take the target node, but this one ignores it.
        /// </summary>
        void LockInput(CocosNode target)
        {
            bMapCanSelect = false;
        }

        void UnLockInput(CocosNode target)
        {
            bMapCanSelect = true;
        }

        /// <summary>
        /// Each map is removed and re-added with a new order value. TopMap0 gives map 0 the value 1
        /// and map 1 the value 0, and TopMap1 does the opposite.
        /// </summary>
        void TopMap0(CocosNode target)
        {
            Children.Remove(myLevelTex[0]);
            AddChild(myLevelTex[0], 1);
            Children.Remove(myLevelTex[1]);
            AddChild(myLevelTex[1], 0);
        }

        void TopMap1(CocosNode target)
        {
            Children.Remove(myLevelTex[1]);
            AddChild(myLevelTex[1], 1);
            Children.Remove(myLevelTex[0]);
            AddChild(myLevelTex[0], 0);
        }

        /// <summary>
        /// This runs at the midpoint of ShowMapSelect's animation, after nMapIndex has already
        /// flipped. Map 0 gets order 1 only if it is now the selected map. ChangeMap2Order does the
        /// same for map 1.
        /// </summary>
        void ChangeMap1Order(CocosNode target)
        {
            Children.Remove(myLevelTex[0]);
            if (nMapIndex == 0)
            {
                AddChild(myLevelTex[0], 1);
            }
            else
            {
                AddChild(myLevelTex[0], 0);
            }
        }

        void ChangeMap2Order(CocosNode target)
        {
            Children.Remove(myLevelTex[1]);
            if (nMapIndex == 1)
            {
                AddChild(myLevelTex[1], 1);
            }
            else
            {
                AddChild(myLevelTex[1], 0);
            }
        }

        //鼠标按下函数
        public override EventHandleValue OnMouseDown(MouseEventArgs args)
        {
            // While the layer is hidden, the press is returned as EventIgnore. Otherwise the press
            // is converted from window coordinates into layer space, recorded, and acted on.
            // EventHandled is returned even when no region is hit.
            if (!Visible)
            {
                return EventHandleValue.EventIgnore;
            }
            //获取屏幕坐标
            CGPoint  screenPos = Director.Instance.ConvertCoordinate(args.X, args.Y);
            //转化到层坐标
            CGPoint pos = ConvertToSelfSpace(screenPos);
            //获取选择物体
            mySelection = GetSelection(pos);
            DoWithMouseDown();
            return EventHandleValue.EventHandled;
        }

        //鼠标松开函数
        public override EventHandleValue OnMouseUp(MouseEventArgs args)
        {
            if (!Visible)
            {
                return EventHandleValue.EventIgnore;
            }
            //获取屏幕位置
            CGPoint screenPos = Director.Instance.ConvertCoordinate(args.X, args.Y);
            //转换为空间坐标
            CGPoint pos = ConvertToSelfSpace(screenPos);
            //隐藏选择框
            mySelectTex.Visible = false;
            // A release counts only over the region that was pressed, so dragging off a button
            // cancels it. The highlight is hidden in either case.
            if (mySelection == GetSelection(pos))
            {
                DoWithMouseUp();
            }
            mySelection = eSelection.eNone;
            return EventHandleValue.EventHandled;
        }


        //鼠标按下
        private void DoWithMouseDown()
        {
            // Map, toggles and HP act on press. Back and start only show the highlight here and
            // take effect on release.
            switch (mySelection)
            {
                case eSelection.eBack:
                    //显示框架并设置坐标
                    mySelectTex.Visible = true;
                    // eBack (1) uses selecPos[0] and eStart (2) uses selecPos[1].
                    mySelectTex.Position = selecPos[(int)mySelection - 1];
                    break;
                case eSelection.eStart:
                    mySelectTex.Visible = true;
                    mySelectTex.Position = selecPos[(int)mySelection - 1];
                    break;
                case eSelection.eMap:
                    ShowMapSelect();
                    break;
                case eSelection.eAirJam:
                    // Each press flips the flag, and the hook's visibility mirrors it.
                    bAirJam = !bAirJam;
                    myHookAirJam.Visible = bAirJam;
                    break;
                case eSelection.eEmegence:
                    bEmegence = !bEmegence;
                    myHookEmegence.Visible = bEmegence;
                    break;
                case eSelection.eHpAdd:
                    mySelectTex.Visible = true;
                    // eHpAdd (6) uses selecPos[5] and increments the count, capped at 4. eHpDel
                    // (7) uses selecPos[6] and decrements it, floored at 1.
                    mySelectTex.Position = selecPos[(int)mySelection - 1];
                    if (mySelection == eSelection.eHpAdd)
                    {
                        HpCount++;
                    }
                    else
                    {
                        HpCount--;
                    }
                    break;
                case eSelection.eHpDel:
                    mySelectTex.Visible = true;
                    mySelectTex.Position = selecPos[(int)mySelection - 1];
                    if (mySelection == eSelection.eHpAdd)
                    {
                        HpCount++;
                    }
                    else
                    {
                        HpCount--;
                    }
                    break;
            }
        }

        /// <summary>
        /// 地图显示
        /// </summary>
        private void ShowMapSelect()
        {
            // This does nothing while a map animation is running. The index is flipped before the
            // actions are queued so that the midpoint order callbacks see the new value. For
            // example, when the index goes from 0 to 1, map 0 moves 120 left and map 1 moves 120
            // right. At 0.2 s map 1 gets order 1 and map 0 gets order 0, then both return over 0.2
            // s.
            if (!bMapCanSelect)
            {
                return;
            }
            nMapIndex = nMapIndex == 0 ? 1 : 0;
            Sequence map1 = Sequence.Actions(new CallFunction(new CallFunctionHandler(LockInput)), new MoveBy(0.2f, new CGPoint(-120, 0)), new CallFunction(new CallFunctionHandler(ChangeMap1Order)), new MoveBy(0.2f, new CGPoint(120, 0)), new CallFunction(new CallFunctionHandler(UnLockInput)));
            Sequence map2 = Sequence.Actions(new CallFunction(new CallFunctionHandler(LockInput)), new MoveBy(0.2f, new CGPoint(120, 0)), new CallFunction(new CallFunctionHandler(ChangeMap2Order)), new MoveBy(0.2f, new CGPoint(-120, 0)), new CallFunction(new CallFunctionHandler(UnLockInput)));
            myLevelTex[0].RunAction(map1);
            myLevelTex[1].RunAction(map2);
        }


        //松开鼠标
        private void DoWithMouseUp()
        {
            // The sound plays for any recognised region, meaning values 1 to 7.
            if (mySelection < eSelection.eSelectCount && mySelection > eSelection.eNone)
            {
                HSSManager.Instance.Play(SoundId.ControlEnd);
            }
            switch (mySelection)
            {
                case eSelection.eStart:
                    // Start hides the layer and copies the map index, life count and both toggles
                    // into GameLevelData. BaseLife and gameLife both receive nHpCount. The parent
                    // must be a StartLayer, or the cast throws.
                    Visible = false;
                    GameEngine.Instance.GameLevelData.mapIndex = nMapIndex;
                    GameEngine.Instance.BaseLife = GameEngine.Instance.GameLevelData.gameLife = nHpCount;
                    GameEngine.Instance.GameLevelData.bAirJam = bAirJam;
                    GameEngine.Instance.GameLevelData.bEmegence = bEmegence;
                    ((StartLayer)Parent).NewGame(null);
                    break;
                case eSelection.eBack:
                    // Back hides this layer and asks the parent StartLayer to run
                    // ShowMapSelect(false).
                    Visible = false;
                    ((StartLayer)Parent).ShowMapSelect(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This hides map 0, stops its running actions and resets its scale to 1. HideMap1 does the
        /// same for map 1.
        /// </summary>
        private void HideMap0(CocosNode target)
        {
            myLevelTex[0].Visible = false;
            myLevelTex[0].StopAllActions();
            myLevelTex[0].Scale = 1;
        }

        private void HideMap1(CocosNode target)
        {
            myLevelTex[1].Visible = false;
            myLevelTex[1].StopAllActions();
            myLevelTex[1].Scale = 1;
        }

        //获取是否在选择中
        private eSelection GetSelection(CGPoint pos)
        {
            // Rectangles are tested in index order, and the first one containing the point wins,
            // so the lower index takes precedence where rectangles overlap. If none contains the
            // point, eNone is returned.
            for (int i = 0; i < 7; i++)
            {
                if (selectRect[i].ContainPoint(pos))
                {
                    return (eSelection)(i + 1);
                }
            }
            return eSelection.eNone;
        }



        /// <summary>
        /// 优先级
        /// </summary>
        public override int Priority
        {
            // The layer reports a fixed priority of 1.
            get
            {
                return 1;
            }
        }
    }
}
