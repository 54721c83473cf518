// Part of the stand-in for the game: jobs, toils, reservations, designations and think trees, run plainly.
using System.Runtime.CompilerServices;
using Verse;

namespace RimWorld;

public enum GuestStatus { Guest, Prisoner }

public class Pawn_GuestTracker
{
    public Pawn pawn;
    public bool getRescuedThoughtOnUndownedBecauseOfPlayer;
    public GuestStatus GuestStatus;
    public Faction HostFaction { get; private set; }
    public Pawn_GuestTracker(Pawn pawn) { this.pawn = pawn; }
    public bool IsPrisoner => HostFaction != null && GuestStatus == GuestStatus.Prisoner;

    public void SetGuestStatus(Faction newHost, GuestStatus guestStatus = GuestStatus.Guest)
    {
        HostFaction = newHost;
        GuestStatus = guestStatus;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Notify_PawnUndowned()
    {
        if (getRescuedThoughtOnUndownedBecauseOfPlayer && pawn.needs?.mood != null)
            pawn.needs.mood.thoughts.memories.TryGainMemory(ThoughtDefOf.Rescued);
        getRescuedThoughtOnUndownedBecauseOfPlayer = false;
    }
}

public static class InteractionWorker_RecruitAttempt
{
    public static void DoRecruit(Pawn recruiter, Pawn recruitee, bool useAudiovisualEffects = true)
    {
        recruitee.guest?.SetGuestStatus(null);
        recruitee.SetFaction(recruiter.Faction, recruiter);
    }
}
