/*
 * Throttles a think-tree branch per pawn: the first check only schedules a ready tick and fails,
 * and later checks fail until that tick has passed, then pass once and reschedule.
 */
using System.Collections.Generic;
using RimWorld;
using Verse;
using Verse.AI;

namespace FindAGunDamnIt
{
    public class ThinkNode_ConditionalDelay : ThinkNode_Conditional
    {
        private Dictionary<string,int> delays = new Dictionary<string, int>();

        public int min = 1000;
        public int max = 2000;

        protected override bool Satisfied(Pawn pawn)
        {
            string key = GetKey(pawn);
            int readyTick;
            if (delays.TryGetValue(key, out readyTick))
            {
                int now = Find.TickManager.TicksGame;
                // The comparison is strict, so a check on the ready tick itself still fails.
                if (now > readyTick)
                {
                    AddDelay(key);
                    return true;
                }
            }
            else
                AddDelay(key);
            return false;
        }

        public virtual string GetKey(Pawn pawn)
        {
            return pawn.GetUniqueLoadID();
        }
        
        public virtual void AddDelay(string key)
        {
            // With the default range, a delay set at tick 5000 opens the branch between ticks 6000
            // and 7000.
            delays[key] = Find.TickManager.TicksGame + Rand.Range(min, max);
        }
    }
}
