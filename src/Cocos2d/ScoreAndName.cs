using System;

namespace Cocos2d
{
    /// <summary>
    /// A ranked entry holding the player, the map, the score and the settings it was played with.
    /// </summary>
    public class ScoreAndName : IComparable
    {
        // 玩家昵称
        public string sName;
        // 挑战关卡
        public string sMap;
        // 分数
        public int nScore;

        public bool bAirJam;
        public bool bEmegence;
        public int nHp;

        public ScoreAndName()
        {
        }

        public ScoreAndName(string Name, string Map, int Score, bool bAirJam, bool bEmegence, int nHp)
        {
            this.sName = Name;
            this.sMap = Map;
            this.nScore = Score;
            this.bAirJam = bAirJam;
            this.bEmegence = bEmegence;
            this.nHp = nHp;
        }

        /// <summary>
        /// Higher scores sort first, and a tie returns 0. obj must be a ScoreAndName; null throws
        /// on the score access.
        /// </summary>
        public int CompareTo(object obj)
        {
            int flag = 0;
            ScoreAndName info = (ScoreAndName)obj;
            if (this.nScore < info.nScore)
            {
                flag = 1;
            }
            else if (this.nScore > info.nScore)
            {
                flag = -1;
            }
            return flag;
        }
    }
}
