/*
 * One row of the ranking as MasterClient.recv_rank reads it from the lobby. The numbers GUIRank
 * draws are also kept as display strings, set once in the constructor.
 */
namespace GameClass {
    public class TopPlayer {
        public int acc;
        public string name;
        public int xp;
        public int matchcount;
        public int plus;
        public int minus;
        public int kill;
        public int style;

        public string sXp;
        public string sMatchcount;
        public string sPlusMinus;
        public string sKill;

        /// <summary>
        /// Stores the row unchecked. sPlusMinus reads like "12 / 5" for plus 12 and minus 5.
        /// </summary>
        public TopPlayer(int _acc, string _name, int _xp, int _matchcount, int _plus, int _minus, int _kill, int _style) {
            acc = _acc;
            name = _name;
            xp = _xp;
            matchcount = _matchcount;
            plus = _plus;
            minus = _minus;
            kill = _kill;
            style = _style;

            sXp = xp.ToString();
            sMatchcount = matchcount.ToString();
            sPlusMinus = plus.ToString() + " / " + minus.ToString();
            sKill = kill.ToString();
        }
    }
}
