/*
 * Plain data holders without methods for items and ships, line-drawn buildings and their rotating
 * parts, rooms with doors, walls and elevators, and distant objects. The types link to each other:
 * Item and DistantObject each hold a reference to the other's type, so do Room and Elevator, and
 * RotatingPart holds its Building. Every field is public and has no initialiser, so lists and
 * references start out null until something assigns them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds two endpoint positions together with a LineRenderer.
/// </summary>
public class BuildingLine {
    public Vector3 firstVertex;
    public Vector3 secondVertex;
    public LineRenderer line;
}

/// <summary>
/// rotateCenter, rotateSpeed and currentAngle are single values, so every line in one part shares
/// the same centre, speed and angle.
/// </summary>
public class RotatingPart {
    public List<LineRenderer> lines;
    public Vector3 rotateCenter;
    public float rotateSpeed;
    public List<bool> rotate_first;
    public List<bool> rotate_second;
    public List<Vector3> firstVertex;
    public List<Vector3> secondVertex;
    public float currentAngle;		// rel a nose z Unity souradcem (nahore)
    public Building building;
}

public class Item {
	public string name;
    public string fileName;
	public int roomIndex;
	public int x;
	public int y;
	public int x1;
	public int y1;
	public int z;
	public int locX;
	public int locY;
    public bool heavy;
    public bool pickUp;
    public bool sold;
    public GameObject gameObject;
    public float radius;
    public Vector3 minPos;
    public Vector3 maxPos;
    /// <summary>
    /// Uses the same enum as Door.doorType, so an item's key type can be compared directly with a
    /// door's type.
    /// </summary>
    public doorTypeEnum keyType;
    public shipTypeEnum shipType;
    public int maxSpeedGround;
    public int maxSpeedAir;
    public int maxAltitude;
    public int reverseSpeedCrash;
    public float shipTakeOff;
    public float maxRotationSpeed;
    public float rotationAcceleration;
    public float rotationSlowdown;
    public bool shipTilt;
    public DistantObject distantObject;
}

public class Building {
    public string owner;
    public GameObject gameObject;
    public Vector3 minPos;
    public Vector3 maxPos;
    public Vector3 realCenter;
    public Vector3 center;		// stred pro vypocet, zaokrouhleny
    public float radius;
    public List<BuildingLine> lines;
    public Material whiteLinesMaterial;
    public float collapsingHeight;
    /// <summary>
    /// These are three independent flags, so any combination of them can be set.
    /// </summary>
    public bool collapsed;
    public bool collapsingProcess;
    public bool recovered;
}

public class Door {
	public float x;
	public float y;
    public GameObject gameObject;
    public doorTypeEnum doorType;
    public int destinationRoom;
	public float minPos; // tady je to min a nepouziva se jako samostatny vypocet
	public float maxPos;
    public Vector3 centerPos;
    public int wall;
}

public class Elevator {
    public string loc;
    public Vector3 centerPos;
    public Vector3 minPos;
    public Vector3 maxPos;
    /// <summary>
    /// Room holds an Elevator field in turn, so the two can point at each other.
    /// </summary>
    public Room room;
}

public class Room {
	public string name;
	public GameObject gameObject;
    public Light lightComp;
    public int roomIndex;

	public int x;
	public int y;
	public int xLength;
	public int yLength;
	public int height;
	public float minX;
	public float maxX;
	public float minY;
	public float maxY;
    public Color backgroundColor;
	public Color linesColor;
	public bool isTransporter;
    public int pointA;
    public int pointB;
    public int destinationRoom;
    public bool darkRoom;
    public bool photonRoom;
    public List<Door> doors;
    public List<GameObject> walls;

	// calced on init
	public Vector3 center;
    public Elevator elevator;
}

public class DistantObject {
    public Item item;
    public GameObject gameObject;
    public float itemSize;
    public bool isStreet;
    public bool isOrbitalComplex;
    // jen vesmirni station
    public Vector3 originalPosition;
    public Vector3 originalScale;
}
