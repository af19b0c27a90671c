// Part of the Stan's Assets stand-ins, shared by the Google Play and Game Center leaderboards: each player's best
// submitted score, listed best first.
using System.Collections.Generic;
using System.Linq;

namespace SA.Common.Models
{
    public abstract class BestScoreBoard<TPlayer, TScore> where TScore : class
    {
        private readonly Dictionary<TPlayer, long> best = new Dictionary<TPlayer, long>();

        protected abstract TScore MakeScore(TPlayer player, long score, int rank);

        /// <summary>Keeps the best score of the player.</summary>
        internal void Submit(TPlayer player, long score)
        {
            long old;
            if (!best.TryGetValue(player, out old) || score > old)
            {
                best[player] = score;
            }
        }

        internal List<TScore> Ranked()
        {
            return best.OrderByDescending(p => p.Value).Select((p, i) => MakeScore(p.Key, p.Value, i + 1)).ToList();
        }

        /// <summary>The score at a rank (1 is the best), or null.</summary>
        protected TScore AtRank(int rank)
        {
            List<TScore> list = Ranked();
            return rank >= 1 && rank <= list.Count ? list[rank - 1] : null;
        }
    }
}
