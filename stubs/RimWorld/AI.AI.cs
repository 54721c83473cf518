// Part of the stand-in for the game: jobs, toils, reservations, designations and think trees, run plainly.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System;
using RimWorld;

namespace Verse.AI;

public enum TargetIndex { A, B }
public enum PathEndMode { None, OnCell, Touch }
public enum ToilCompleteMode { Instant, PatherArrival, Delay, Never }
public enum JobCondition { None, Succeeded, Incompletable }

public class Job
{
    public JobDef def;
    public LocalTargetInfo targetA, targetB;
    public Bill bill;
    public int count = -1;
    public LocalTargetInfo GetTarget(TargetIndex ind) => ind == TargetIndex.A ? targetA : targetB;
}

public static class JobMaker
{
    public static Job MakeJob(JobDef def, LocalTargetInfo targetA = default, LocalTargetInfo targetB = default) =>
        new Job { def = def, targetA = targetA, targetB = targetB };
}

public interface IJobEndable
{
    Pawn GetActor();
    void AddFailCondition(Func<bool> condition);
}

public class Toil : IJobEndable
{
    public Pawn actor;
    public Action initAction, tickAction;
    public ToilCompleteMode defaultCompleteMode = ToilCompleteMode.Instant;
    public int defaultDuration;
    public List<Func<bool>> failConditions = new List<Func<bool>>();
    public Pawn GetActor() => actor;
    public void AddFailCondition(Func<bool> condition) => failConditions.Add(condition);
}

public abstract class JobDriver : IJobEndable
{
    public Pawn pawn;
    public Job job;
    public List<Func<bool>> globalFailConditions = new List<Func<bool>>();
    private bool readyForNextToil;
    public Thing TargetThingA => job.targetA.Thing;
    public Map Map => pawn.Map;
    public Pawn GetActor() => pawn;
    public void AddFailCondition(Func<bool> condition) => globalFailConditions.Add(condition);
    public void ReadyForNextToil() => readyForNextToil = true;
    public abstract bool TryMakePreToilReservations(bool errorOnFailed);
    protected abstract IEnumerable<Toil> MakeNewToils();

    // Runs the toils in order; end conditions are checked before each toil and each tick.
    public JobCondition Run()
    {
        foreach (var toil in MakeNewToils())
        {
            toil.actor = pawn;
            bool Failed() => globalFailConditions.Concat(toil.failConditions).Any(f => f());
            if (Failed()) return JobCondition.Incompletable;
            readyForNextToil = false;
            toil.initAction?.Invoke();
            int ticks = toil.defaultCompleteMode == ToilCompleteMode.Delay ? toil.defaultDuration : toil.defaultCompleteMode == ToilCompleteMode.Never ? 100000 : 0;
            for (int i = 0; i < ticks && !readyForNextToil; i++)
            {
                if (Failed()) return JobCondition.Incompletable;
                toil.tickAction?.Invoke();
            }
        }
        return JobCondition.Succeeded;
    }
}

public class Pawn_JobTracker
{
    public Pawn pawn;
    public Job curJob;
    public JobDriver curDriver;
    public JobCondition lastJobEnd;
    public Pawn_JobTracker(Pawn pawn) { this.pawn = pawn; }

    public void StartJob(Job newJob)
    {
        curJob = newJob;
        curDriver = (JobDriver)Activator.CreateInstance(newJob.def.driverClass);
        curDriver.pawn = pawn;
        curDriver.job = newJob;
        lastJobEnd = curDriver.TryMakePreToilReservations(true) ? curDriver.Run() : JobCondition.Incompletable;
        pawn.MapHeld?.reservationManager.ReleaseAllClaimedBy(pawn);
        curJob = null;
        curDriver = null;
    }
}

public class Pawn_PathFollower
{
    private readonly Pawn pawn;
    public Pawn_PathFollower(Pawn pawn) { this.pawn = pawn; }

    // Walking arrives at once: the pawn stands on the cell, or beside it for a touch; traps there spring.
    public void StartPath(LocalTargetInfo dest, PathEndMode peMode)
    {
        var map = pawn.Map;
        var cell = dest.Cell;
        if (peMode != PathEndMode.OnCell) cell.x += 1;
        pawn.DeSpawn();
        GenSpawn.Spawn(pawn, cell, map);
        foreach (var trap in cell.GetThingList(map).OfType<Building_Trap>().ToList()) trap.Spring(pawn);
    }
}

public static class ToilFailConditions
{
    public static T FailOn<T>(this T f, Func<bool> condition) where T : IJobEndable
    {
        f.AddFailCondition(condition);
        return f;
    }
    private static Thing Target(IJobEndable f, TargetIndex ind) => f.GetActor().jobs.curJob.GetTarget(ind).Thing;
    public static T FailOnDespawnedOrNull<T>(this T f, TargetIndex ind) where T : IJobEndable =>
        f.FailOn(() => Target(f, ind) == null || !Target(f, ind).Spawned);
    public static T FailOnDespawnedNullOrForbidden<T>(this T f, TargetIndex ind) where T : IJobEndable => f.FailOnDespawnedOrNull(ind);
    public static T FailOnThingMissingDesignation<T>(this T f, TargetIndex ind, DesignationDef def) where T : IJobEndable =>
        f.FailOn(() => f.GetActor().Map.designationManager.DesignationOn(Target(f, ind), def) == null);
}

public static class Toils_General
{
    public static Toil Wait(int ticks) => new Toil { defaultCompleteMode = ToilCompleteMode.Delay, defaultDuration = ticks };
}

public static class ToilEffects
{
    public static Toil WithProgressBarToilDelay(this Toil toil, TargetIndex ind) => toil;
}

public class ReservationManager
{
    private readonly Dictionary<Thing, Pawn> reservations = new Dictionary<Thing, Pawn>();
    public bool CanReserve(Pawn claimant, LocalTargetInfo target) => !reservations.TryGetValue(target.Thing, out var p) || p == claimant;
    public bool Reserve(Pawn claimant, Job job, LocalTargetInfo target)
    {
        if (!CanReserve(claimant, target)) return false;
        reservations[target.Thing] = claimant;
        return true;
    }
    public void ReleaseAllClaimedBy(Pawn claimant)
    {
        foreach (var t in reservations.Where(r => r.Value == claimant).Select(r => r.Key).ToList()) reservations.Remove(t);
    }
}

public static class ReservationUtility
{
    public static bool CanReserve(this Pawn p, LocalTargetInfo target, int maxPawns = 1, int stackCount = -1, object layer = null, bool ignoreOtherReservations = false) =>
        p.MapHeld.reservationManager.CanReserve(p, target);
    public static bool Reserve(this Pawn p, LocalTargetInfo target, Job job, int maxPawns = 1, int stackCount = -1, object layer = null, bool errorOnFailed = true) =>
        p.MapHeld.reservationManager.Reserve(p, job, target);
}

public struct JobIssueParams { }

public struct ThinkResult
{
    public Job Job;
    public ThinkResult(Job job) { Job = job; }
    public static ThinkResult NoJob => new ThinkResult(null);
    public bool IsValid => Job != null;
}

public abstract class ThinkNode
{
    public List<ThinkNode> subNodes = new List<ThinkNode>();
    // The first subnode that gives a job wins.
    public virtual ThinkResult TryIssueJobPackage(Pawn pawn, JobIssueParams jobParams)
    {
        foreach (var node in subNodes)
        {
            var result = node.TryIssueJobPackage(pawn, jobParams);
            if (result.IsValid) return result;
        }
        return ThinkResult.NoJob;
    }
}

public abstract class ThinkNode_Conditional : ThinkNode
{
    protected abstract bool Satisfied(Pawn pawn);
    public override ThinkResult TryIssueJobPackage(Pawn pawn, JobIssueParams jobParams) =>
        Satisfied(pawn) ? base.TryIssueJobPackage(pawn, jobParams) : ThinkResult.NoJob;
}

public abstract class ThinkNode_JobGiver : ThinkNode
{
    protected abstract Job TryGiveJob(Pawn pawn);
    public override ThinkResult TryIssueJobPackage(Pawn pawn, JobIssueParams jobParams) => new ThinkResult(TryGiveJob(pawn));
}

public class ThinkTreeDef : Def
{
    public ThinkNode thinkRoot;
}

public class Pawn_MindState
{
    public Pawn pawn;
    public bool WillJoinColonyIfRescued;
    public Pawn_MindState(Pawn pawn) { this.pawn = pawn; }
    public bool AnythingPreventsJoiningColonyIfRescued => pawn.Faction == Faction.OfPlayer || pawn.IsPrisoner;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void JoinColonyBecauseRescuedBy(Pawn by)
    {
        WillJoinColonyIfRescued = false;
        if (AnythingPreventsJoiningColonyIfRescued) return;
        InteractionWorker_RecruitAttempt.DoRecruit(by, pawn, false);
        Find.LetterStack.ReceiveLetter("LetterLabelRescueQuestFinished".Translate(), "LetterRescueQuestFinished".Translate(pawn.Named("PAWN")), LetterDefOf.PositiveEvent, pawn);
    }
}
