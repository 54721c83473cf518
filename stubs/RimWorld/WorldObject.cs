// Part of the stand-in for the game: the world map; nothing of it is used beyond its namespace.
namespace RimWorld.Planet;

public class WorldObject { }
