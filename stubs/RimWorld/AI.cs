// Part of the stand-in for the game: jobs, toils, reservations, designations and think trees, run plainly.
using System.Collections.Generic;
using System.Linq;
using System;

namespace Verse;

public class DesignationDef : Def { }

public class Designation
{
    public LocalTargetInfo target;
    public DesignationDef def;
    public DesignationManager designationManager;
    public Designation(LocalTargetInfo target, DesignationDef def) { this.target = target; this.def = def; }
    public void Delete() => designationManager.RemoveDesignation(this);
}

public class DesignationManager
{
    public List<Designation> AllDesignations = new List<Designation>();
    public void AddDesignation(Designation d)
    {
        d.designationManager = this;
        AllDesignations.Add(d);
    }
    public void RemoveDesignation(Designation d) => AllDesignations.Remove(d);
    public Designation DesignationOn(Thing t, DesignationDef def) => AllDesignations.Find(d => d.target.Thing == t && d.def == def);
    public IEnumerable<Designation> SpawnedDesignationsOfDef(DesignationDef def) => AllDesignations.Where(d => d.def == def);
}

public class JobDef : Def
{
    public Type driverClass;
}

public struct LocalTargetInfo
{
    public Thing Thing;
    private IntVec3 cell;
    public static implicit operator LocalTargetInfo(Thing t) => new LocalTargetInfo { Thing = t };
    public static implicit operator LocalTargetInfo(IntVec3 c) => new LocalTargetInfo { cell = c };
    public IntVec3 Cell => Thing != null ? Thing.PositionHeld : cell;
}
