/*
 * Builds the whole playable world when the scene starts, then keeps its distance-dependent parts
 * up to date every frame. Start reads text files under data/ in a fixed order. It builds a 16×16
 * grid of street cubes and wireframe buildings, 63 wireframe items from ObjectsStates.txt, and 175
 * underground rooms with walls, lights, edges and doors from Rooms.txt, then places the items and
 * defines eight elevators. Each step relies on earlier ones: key doors clone items, and item
 * placement reads room positions that door building sets. Results go into public static lists so
 * other scripts can reach them without a reference to this component. The GameObject this script
 * sits on is the viewpoint: Start positions it, and Update measures from it to spin rotating
 * building parts, pull far objects onto a near shell and fade buildings by distance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;


/// <summary>
/// All geometry is made of LineRenderer edges and primitive cubes, with each object's pieces hung
/// under one root GameObject so later code moves, hides or clones an object through its root. Turns
/// applied during construction use this component's own right and up axes as they stand before
/// Start sets this transform's position and rotation.
/// </summary>
public class CreateStreets : MonoBehaviour
{
    /// <summary>
    /// Looks up GamePlay, KeyboardControl and BensonAudioGenerator and the objects named Canvas
    /// Camera and Targ by scene search. FindObjectOfType and GameObject.Find return null when
    /// nothing matches, and the audio and Targ lines below would then throw.
    /// </summary>
    void Start()
    {
        // The public field is reset here, so whatever the inspector holds, the else branch at the
        // end of Start runs: the viewpoint starts high above the surface with a crash landing
        // pending.
        start_from_planet = false;

        gamePlayScript = FindObjectOfType<GamePlay>();
        keyboardControlScript = FindObjectOfType<KeyboardControl>();

        canvasCam = GameObject.Find("Canvas Camera");

        targ = GameObject.Find("Targ");

        interstellarItem = null;

        bensonAudio = FindObjectOfType<BensonAudioGenerator>();
        bensonAudio.onThePlanet = true;

        MyLogHandler loghandler = new MyLogHandler();
        myLogger = new Logger(loghandler);

        // The static lists are replaced with new ones on every Start, so a scene reload starts
        // from empty lists rather than appending; objects that older lists referred to are not
        // touched here.
        rotateBuildings = new List<RotatingPart>();

        items = new List<Item>();
        buildings = new List<Building>();
        rooms = new List<Room>();
        elevators = new List<Elevator>();
        pickedUpItems = new List<Item>();
        distantObjects = new List<DistantObject>();
        streets = new List<GameObject>();

        // Resources.Load returns null for a missing asset and the as-cast keeps that null.
        // itemsMaterial is used by every item, room and door line, buildingBlackMaterial by every
        // black building edge.
        itemsMaterial        = Resources.Load("ItemMaterial",        typeof(Material)) as Material;
        buildingWhiteMaterial = Resources.Load("BuildingWhiteMaterial", typeof(Material)) as Material;
        buildingBlackMaterial = Resources.Load("BuildingBlackMaterial", typeof(Material)) as Material;
        streetsMaterial      = Resources.Load("StreetMaterial",      typeof(Material)) as Material;

        bulletItem = null;
        UFOItem = null;

        // Order matters. Key doors built inside CreateRooms clone entries 16 to 22 of items, so
        // CreateItems must come first. PlaceItems reads room positions that CreateRooms sets and
        // fills the orbitalComplex and prestinium fields used just below. CreateElevators links
        // rooms 1 to 8, so it runs after CreateRooms.
        CreateCityStreets();
        CreateBuildings();
        CreateItems();
        CreateRooms();
        PlaceItems();
        CreateElevators();

        if (start_from_planet)
        {
            targ.SetActive(false);

            // Ground start: 3000 and 4500 are grid cells x 6 and z 9 at scale 500, the unshifted
            // spot also given to elevator 1. The viewpoint stands at playerUpGround height there
            // and is turned half round.
            transform.position = new Vector3(3000.0f, playerUpGround, 4500.0f);
            transform.RotateAround(transform.position, transform.up, 180.0f);
        }
        else
        {
            // Orbit start: x and z equal the fixed Prestinium position set in PlaceItems, so the
            // viewpoint begins 400000 units straight above it, with Targ one unit below. Hiding
            // orbitalComplex and prestinium relies on PlaceItems having met Object_3F and
            // Object_0A; otherwise these fields are null and the calls throw.
            transform.position = new Vector3(4015.0f, 400000.0f, 4030.0f);
            transform.rotation = Quaternion.Euler(90.0f, 0.0f, 90.0f);
            keyboardControlScript.crash_landing = true;

            targ.SetActive(true);
            targ.transform.position = transform.position - new Vector3(0.0f, 1.0f, 0.0f);

            orbitalComplex.SetActive(false);
            prestinium.SetActive(false);
        }
    }

    /// <summary>
    /// Runs in a fixed order each frame: rotating parts, then distant-object placement, then
    /// building fading, all measured against this transform's current position.
    /// </summary>
    void Update()
    {
        RotateBuildings();
        UpdateDistantObjects();
        UpdateBuildingsVisibility();
    }

    /// <summary>
    /// Reads one file per grid cell, with row and column zero-padded to two digits: i = 3, j = 12
    /// gives Building_03-12.txt. j becomes the x cell and i the z cell; CreateBuilding multiplies
    /// both by scale.
    /// </summary>
    public void CreateBuildings()
    {
        for (int i = 0; i < 16; i++)
            for (int j = 0; j < 16; j++)
            {
                string file_name = "Building_";

                if (i < 10)
                    file_name += "0";

                file_name = file_name + i.ToString() + "-";

                if (j < 10)
                    file_name += "0";

                file_name = file_name + j.ToString() + ".txt";

                CreateBuilding(file_name, new Vector3(j, 1.0f, i));
            }
    }

    /// <summary>
    /// Each call gives a start cell, a length in cells and an axis. Vertical streets run along z
    /// from (x, y) and horizontal ones along x, all in grid cells that AddStreet multiplies by
    /// scale. The 15 vertical and 17 horizontal streets lie over the same 16×16 grid that
    /// CreateBuildings fills.
    /// </summary>
    public void CreateCityStreets()
    {
        AddStreet(0, 1, 14, true);
        AddStreet(1, 0, 9, true);
        AddStreet(2, 4, 2, true);
        AddStreet(2, 9, 4, true);
        AddStreet(3, 3, 9, true);
        AddStreet(4, 4, 11, true);
        AddStreet(5, 0, 15, true);
        AddStreet(6, 3, 4, true);
        AddStreet(6, 8, 5, true);
        AddStreet(7, 3, 9, true);
        AddStreet(8, 11, 4, true);
        AddStreet(9, 6, 3, true);
        AddStreet(11, 9, 1, true);
        AddStreet(13, 0, 12, true);
        AddStreet(15, 0, 15, true);

        AddStreet(0, 1, 15, false);
        AddStreet(0, 2, 15, false);
        AddStreet(3, 3, 4, false);
        AddStreet(0, 4, 6, false);
        AddStreet(7, 5, 8, false);
        AddStreet(1, 6, 2, false);
        AddStreet(4, 6, 2, false);
        AddStreet(7, 6, 6, false);
        AddStreet(3, 7, 4, false);
        AddStreet(3, 8, 4, false);
        AddStreet(0, 9, 2, false);
        AddStreet(7, 9, 4, false);
        AddStreet(0, 10, 15, false);
        AddStreet(0, 11, 8, false);
        AddStreet(3, 12, 4, false);
        AddStreet(6, 13, 5, false);
        AddStreet(0, 15, 15, false);
    }   //  CreateCityStreets()

    /// <summary>
    /// Makes one street as a flattened red cube centred on the middle of its run, and registers it
    /// as a distant object with no item, which marks it as a street for UpdateDistantObjects.
    /// </summary>
    private void AddStreet(int x, int y, int length, bool vertical)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        streets.Add(go);
        go.name = "Street";

        float pX, pY;
        if (vertical)
        {
            pX = x;
            // The centre sits half the length along the street's axis. For AddStreet(5, 0, 15,
            // true) it is at cell (5, 7.5), which is world (2500, 0, 3750).
            pY = y + length / 2.0f;
        }
        else
        {
            pX = x + length / 2.0f;
            pY = y;
        }

        go.transform.localPosition = new Vector3(pX * scale, 0.0f, pY * scale);

        if (vertical)
        {
            // The long side is length plus street_width, so the cube overhangs each end by half a
            // street width and covers the crossing street. In the example above the scale is (5,
            // 0.05, 7505).
            go.transform.localScale = new Vector3(street_width * scale, street_height, (length + street_width) * scale);
        }
        else
        {
            go.transform.localScale = new Vector3((length + street_width) * scale, street_height, street_width * scale);
        }

        // Reading Renderer.material gives this renderer its own material copy, so the red colour
        // stays on this street.
        go.GetComponent<MeshRenderer>().material.color = Color.red;

        AddDistantObject(go, null, false);
    }

    /// <summary>
    /// Reads an item's wireframe file. The first line holds the point count after a 14-character
    /// label. Then come integer x,y,z points scaled by item_scale, a line holding the edge count
    /// after a 12-character label, and i,j index pairs. Each edge becomes its own LineRenderer
    /// child under the item's root, in local space, so moving or cloning the root carries every
    /// edge.
    /// </summary>
    private void CreateItem(Item itemObject)
    {
        GameObject TmpGameObject = new GameObject();
        LineRenderer newLine = TmpGameObject.AddComponent<LineRenderer>();
        itemObject.gameObject = TmpGameObject;
        TmpGameObject.name = itemObject.name;

        string file_name = itemObject.fileName;
        // Items named Object_0E and Object_0F load each other's geometry. The stored fileName is
        // unchanged, so PlaceItems still matches on the original name while the drawing comes from
        // the other file. The pass and interstellar module items are also remembered here.
        if (file_name.Equals("Object_0E.txt"))      // UFO or bullet
            file_name = "Object_0F.txt";
        else if (file_name.Equals("Object_0F.txt"))
            file_name = "Object_0E.txt";
        else if (file_name.Equals("Object_2E.txt"))     // Pass
            passItem = itemObject;
        else if (file_name.Equals("Object_07.txt"))     // Interstellar Module
            interstellarItem = itemObject;
        
        using StreamReader inp_stm = new StreamReader("data/" + file_name);
        // An empty file makes ReadLine return null, and the Substring call then throws; a
        // non-numeric count throws in Int32.Parse.
        string lineData = inp_stm.ReadLine();

        int points = Int32.Parse(lineData.Substring(14, lineData.Length - 14));
        Vector3[] lines = new Vector3[points];

        // Start values for a running bounding box in item space. Every point narrows them, so
        // after the loop they hold the true extents of the scaled points.
        itemObject.radius = 0.0f;
        itemObject.minPos = new Vector3(99999.0f, 999999.0f, 999999.0f);
        itemObject.maxPos = new Vector3(-99999.0f, -999999.0f, -999999.0f);

        for (int i = 0; i < points; i++)
        {
            lineData = inp_stm.ReadLine();
            string[] parts = lineData.Split(',');
            lines[i].x = Int32.Parse(parts[0]) * item_scale;
            lines[i].y = Int32.Parse(parts[1]) * item_scale;
            lines[i].z = Int32.Parse(parts[2]) * item_scale;

            itemObject.minPos.x = Mathf.Min(itemObject.minPos.x, lines[i].x);
            itemObject.minPos.y = Mathf.Min(itemObject.minPos.y, lines[i].y);
            itemObject.minPos.z = Mathf.Min(itemObject.minPos.z, lines[i].z);

            itemObject.maxPos.x = Mathf.Max(itemObject.maxPos.x, lines[i].x);
            itemObject.maxPos.y = Mathf.Max(itemObject.maxPos.y, lines[i].y);
            itemObject.maxPos.z = Mathf.Max(itemObject.maxPos.z, lines[i].z);

            // radius tracks the larger of the x and z extents seen so far (y is ignored) and is
            // then doubled. For points spanning x −10..10 and z −4..6 after scaling, the extents
            // are 20 and 10, so radius ends at 40.
            itemObject.radius = Mathf.Max(itemObject.radius, itemObject.maxPos.x - itemObject.minPos.x);
            itemObject.radius = Mathf.Max(itemObject.radius, itemObject.maxPos.z - itemObject.minPos.z);
        }

        itemObject.radius *= 2.0f;

        lineData = inp_stm.ReadLine();
        // Each following line names two point indices; no check is made here, so an index at or
        // beyond the point count throws IndexOutOfRangeException, where CreateBuilding skips such
        // edges.
        int lines_num = Int32.Parse(lineData.Substring(12, lineData.Length - 12));
        for (int i = 0; i < lines_num; i++)
        {
            lineData = inp_stm.ReadLine();
            string[] parts = lineData.Split(',');

            int index1 = Int32.Parse(parts[0]);
            int index2 = Int32.Parse(parts[1]);

            // Each edge is a separate child named after the item and its edge number, positioned
            // in the root's local space.
            TmpGameObject = new GameObject();
            LineRenderer TmpLine = TmpGameObject.AddComponent<LineRenderer>();

            TmpGameObject.name = itemObject.name + "_" + i.ToString();
            TmpLine.useWorldSpace = false;
            TmpLine.transform.SetParent(newLine.transform);

            Vector3 pos1 = lines[index1];
            Vector3 pos2 = lines[index2];
            TmpLine.SetPosition(0, pos1);
            TmpLine.SetPosition(1, pos2);

            TmpLine.material = itemsMaterial;

            // These checks use the name after the swap above. Object_3F edges get width 0.2 and
            // Object_3D and Object_3E get 0.25; all others get 0.05.
            if (file_name.Equals("Object_3F.txt"))  // Orbital complex
                TmpLine.SetWidth(0.2f, 0.2f);
            else if (file_name.Equals("Object_3D.txt") || file_name.Equals("Object_3E.txt"))   // Corpse
                TmpLine.SetWidth(0.25f, 0.25f);
            else
                TmpLine.SetWidth(0.05f, 0.05f);
        }
    }   //  CreateItem()

    /// <summary>
    /// Reads one grid cell's building file. Its lines are: an optional Owner line, a rotation-speed
    /// line, and for a positive speed two lines with the rotation centre. Then come a skipped line,
    /// the rotate-after index, the point count and points, three counts (junction points, white
    /// lines, black lines), and the white and black edge pairs.
    /// </summary>
    private void CreateBuilding(string filename, Vector3 position)
    {
        using StreamReader inp_stm = new StreamReader("data/" + filename);
        string lineData = inp_stm.ReadLine();

        // The marker leaves the cell empty: no GameObject and no entry in buildings. An empty file
        // makes ReadLine return null, and this Equals call throws.
        if (lineData.Equals("NO BUILDING"))
            return;

        //  передаем все данные в класс
        GameObject TmpGameObject = new GameObject();
        TmpGameObject.name = filename;

        Building TmpBuilding = new Building();
        buildings.Add(TmpBuilding);
        TmpBuilding.gameObject = TmpGameObject;
        TmpBuilding.lines = new List<BuildingLine>();
        TmpBuilding.collapsed = false;
        TmpBuilding.collapsingProcess = false;
        TmpBuilding.recovered = false;

        // A line shorter than five characters makes Substring throw. Otherwise an Owner line holds
        // the owner text from column 7, and the following line is read so that lineData is left on
        // the speed line.
        if (lineData.Substring(0, 5).Equals("Owner"))
        {
            TmpBuilding.owner = lineData.Substring(7, lineData.Length - 7);
            lineData = inp_stm.ReadLine();
        }
        else
            TmpBuilding.owner = "";

        // The speed sits after a 16-character label. Only a speed above zero creates a rotating
        // part; zero or a negative value leaves the building static.
        int rotateObjectSpeed = Int32.Parse(lineData.Substring(16, lineData.Length - 16));

        int rotateX = 0;
        int rotateY = 0;
        int line_rotate_after = 0;
        RotatingPart rotatingPart = null;

        if (rotateObjectSpeed > 0)
        {
            lineData = inp_stm.ReadLine();
            rotateX = Int32.Parse(lineData.Substring(12, lineData.Length - 12));

            lineData = inp_stm.ReadLine();
            rotateY = Int32.Parse(lineData.Substring(12, lineData.Length - 12));

            rotatingPart = new RotatingPart();
            rotatingPart.building = TmpBuilding;
            rotatingPart.lines = new List<LineRenderer>();
            rotatingPart.rotate_first = new List<bool>();
            rotatingPart.rotate_second = new List<bool>();
            rotatingPart.firstVertex = new List<Vector3>();
            rotatingPart.secondVertex = new List<Vector3>();
            rotatingPart.rotateSpeed = 0.0f;
            rotateBuildings.Add(rotatingPart);

            // The rotation centre is in raw file units with z = 0, the same space as the raw
            // vertices stored further down, so RotateBuildings can turn them before scaling.
            rotatingPart.rotateCenter = new Vector3(rotateX, rotateY, 0.0f);
            rotatingPart.rotateSpeed = rotateObjectSpeed;
            rotatingPart.currentAngle = 0.0f;
        }

        // The first of these two reads is discarded. The second holds line_rotate_after after a
        // 19-character label, and this is read even for non-rotating buildings.
        lineData = inp_stm.ReadLine();
        lineData = inp_stm.ReadLine();
        line_rotate_after = Int32.Parse(lineData.Substring(19, lineData.Length - 19));

        // World position of the building root. Cell j = 3, i = 5 gives (3·500 − 327.6, 1 − 1,
        // 5·500 − 327.6) = (1172.4, 0, 2172.4).
        Vector3 currentPos = new Vector3(position.x * scale + buildings_shift_x,
                                            position.y + buildings_shift_y,
                                            position.z * scale + buildings_shift_z);

        lineData = inp_stm.ReadLine();
        int points = Int32.Parse(lineData.Substring(14, lineData.Length - 14));
        // Building points stay in raw file units here; building_scale is applied only when they
        // are written into line renderers.
        Vector3[] lines = new Vector3[points];

        for (int i = 0; i < points; i++)
        {
            lineData = inp_stm.ReadLine();
            string[] parts = lineData.Split(',');
            lines[i].x = Int32.Parse(parts[0]);
            lines[i].y = Int32.Parse(parts[1]);
            lines[i].z = Int32.Parse(parts[2]);
        }

        lineData = inp_stm.ReadLine();
        // Each count follows an 18-character label. All three lines must be present in this order,
        // since the edge lines are read straight after them.
        int junctionPoints = Int32.Parse(lineData.Substring(18, lineData.Length - 18));

        lineData = inp_stm.ReadLine();
        int whiteLines = Int32.Parse(lineData.Substring(18, lineData.Length - 18));

        lineData = inp_stm.ReadLine();
        int blackLines = Int32.Parse(lineData.Substring(18, lineData.Length - 18));

        // Only white edges feed the box below. With no white edge accepted the sentinels survive:
        // minPos minus maxPos leaves realCenter equal to currentPos and radius equal to −999999.
        TmpBuilding.minPos = new Vector3(999999.0f, 999999.0f, 999999.0f);
        TmpBuilding.maxPos = new Vector3(-999999.0f, -999999.0f, -999999.0f);

        // Each building gets its own transparent material, so UpdateBuildingsVisibility can fade
        // one building's alpha without touching the others. Render queue 3000 draws these lines
        // with the transparent pass. Buildings with no white lines get no material and are never
        // faded.
        if (whiteLines > 0)
        {
            TmpBuilding.whiteLinesMaterial = new Material(Shader.Find("Particles/Standard Unlit"));
            TmpBuilding.whiteLinesMaterial.SetFloat("_LightingEnabled", 0.0f);
            TmpBuilding.whiteLinesMaterial.SetFloat("_Mode", 2.0f);
            TmpBuilding.whiteLinesMaterial.color = Color.white;
            TmpBuilding.whiteLinesMaterial.SetOverrideTag("RenderType", "Transparent");
            TmpBuilding.whiteLinesMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add);
            TmpBuilding.whiteLinesMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            TmpBuilding.whiteLinesMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            TmpBuilding.whiteLinesMaterial.SetInt("_ZWrite", 0);
            TmpBuilding.whiteLinesMaterial.DisableKeyword("_ALPHATEST_ON");
            TmpBuilding.whiteLinesMaterial.EnableKeyword("_ALPHABLEND_ON");
            TmpBuilding.whiteLinesMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            TmpBuilding.whiteLinesMaterial.DisableKeyword("_ALPHAMODULATE_ON");
            TmpBuilding.whiteLinesMaterial.renderQueue = 3000;
        }
        else
            TmpBuilding.whiteLinesMaterial = null;

        for (int i = 0; i < whiteLines; i++)
        {
            // A file shorter than its stated count stops the loop early instead of reading null
            // lines.
            if (inp_stm.EndOfStream)
                break;

            lineData = inp_stm.ReadLine();
            string[] parts = lineData.Split(',');
            int index1 = Int32.Parse(parts[0]);
            int index2 = Int32.Parse(parts[1]);

            // Edges whose index is at or past the point count are skipped. A negative index is not
            // caught and would throw on the array access.
            if (index1 >= points || index2 >= points)
                continue;

            LineRenderer TmpLine = new GameObject().AddComponent<LineRenderer>();
            TmpLine.useWorldSpace = false;
            TmpLine.transform.SetParent(TmpGameObject.transform);

            Vector3 pos1 = lines[index1];
            Vector3 pos2 = lines[index2];

            TmpLine.SetPosition(0, pos1 * building_scale);
            TmpLine.SetPosition(1, pos2 * building_scale);

            float scaled_y = pos1.y * building_scale;
            float scaled_z = pos1.z * building_scale;
            float scaled_x = pos1.x * building_scale;

            // The box takes the scaled file y into x, z into y and x into z. It is later moved by
            // currentPos but never rotated, and UpdateBuildingsVisibility measures distance from
            // its centre.
            TmpBuilding.minPos.x = Mathf.Min(TmpBuilding.minPos.x, scaled_y);
            TmpBuilding.minPos.y = Mathf.Min(TmpBuilding.minPos.y, scaled_z);
            TmpBuilding.minPos.z = Mathf.Min(TmpBuilding.minPos.z, scaled_x);

            TmpBuilding.maxPos.x = Mathf.Max(TmpBuilding.maxPos.x, scaled_y);
            TmpBuilding.maxPos.y = Mathf.Max(TmpBuilding.maxPos.y, scaled_z);
            TmpBuilding.maxPos.z = Mathf.Max(TmpBuilding.maxPos.z, scaled_x);

            scaled_y = pos2.y * building_scale;
            scaled_z = pos2.z * building_scale;
            scaled_x = pos2.x * building_scale;

            TmpBuilding.minPos.x = Mathf.Min(TmpBuilding.minPos.x, scaled_y);
            TmpBuilding.minPos.y = Mathf.Min(TmpBuilding.minPos.y, scaled_z);
            TmpBuilding.minPos.z = Mathf.Min(TmpBuilding.minPos.z, scaled_x);

            TmpBuilding.maxPos.x = Mathf.Max(TmpBuilding.maxPos.x, scaled_y);
            TmpBuilding.maxPos.y = Mathf.Max(TmpBuilding.maxPos.y, scaled_z);
            TmpBuilding.maxPos.z = Mathf.Max(TmpBuilding.maxPos.z, scaled_x);

            TmpLine.material = TmpBuilding.whiteLinesMaterial;
            TmpLine.SetWidth(0.25f, 0.25f);

            BuildingLine TmpBuildingLine = new BuildingLine();
            TmpBuilding.lines.Add(TmpBuildingLine);
            TmpBuildingLine.line = TmpLine;
            // BuildingLine keeps the scaled local end points, while the rotating part below keeps
            // the raw unscaled ones that RotateBuildings turns and then scales.
            TmpBuildingLine.firstVertex = TmpLine.GetPosition(0);
            TmpBuildingLine.secondVertex = TmpLine.GetPosition(1);

            if (rotatingPart != null)
            {
                // An edge joins the rotating part when either end has an index below
                // line_rotate_after, and a flag records which end moves. With line_rotate_after 8,
                // edge (3, 12) moves its first end and keeps its second, so the line stretches
                // between a turning point and a fixed one.
                if (index1 < line_rotate_after || index2 < line_rotate_after)
                {
                    rotatingPart.lines.Add(TmpLine);
                    rotatingPart.rotate_first.Add(index1 < line_rotate_after);
                    rotatingPart.rotate_second.Add(index2 < line_rotate_after);
                    rotatingPart.firstVertex.Add(pos1);
                    rotatingPart.secondVertex.Add(pos2);
                }
            }
        }   //  for (int i=0;i<whiteLines;i++)

        // center stays in the reordered local axes; realCenter is the same box midpoint after the
        // move into world space.
        TmpBuilding.center = (TmpBuilding.minPos + TmpBuilding.maxPos) / 2.0f;

        TmpBuilding.minPos += currentPos;
        TmpBuilding.maxPos += currentPos;
        TmpBuilding.realCenter = (TmpBuilding.minPos + TmpBuilding.maxPos) / 2.0f;

        // radius is half the largest side of the world box.
        TmpBuilding.radius = TmpBuilding.maxPos.x - TmpBuilding.minPos.x;
        TmpBuilding.radius = Mathf.Max(TmpBuilding.radius, TmpBuilding.maxPos.y - TmpBuilding.minPos.y);
        TmpBuilding.radius = Mathf.Max(TmpBuilding.radius, TmpBuilding.maxPos.z - TmpBuilding.minPos.z);
        TmpBuilding.radius /= 2.0f;

        // Black edges all share the loaded buildingBlackMaterial, so fading never reaches them.
        // They are not added to lines or to the rotating part and do not affect the box.
        for (int i = 0; i < blackLines; i++)
        {
            if (inp_stm.EndOfStream)
                break;

            lineData = inp_stm.ReadLine();
            string[] parts = lineData.Split(',');
            int index1 = Int32.Parse(parts[0]);
            int index2 = Int32.Parse(parts[1]);

            if (index1 >= points || index2 >= points)
                continue;

            LineRenderer TmpLine = new GameObject().AddComponent<LineRenderer>();
            TmpLine.useWorldSpace = false;
            TmpLine.transform.SetParent(TmpGameObject.transform);

            Vector3 pos1 = lines[index1];
            Vector3 pos2 = lines[index2];

            TmpLine.SetPosition(0, pos1 * building_scale);
            TmpLine.SetPosition(1, pos2 * building_scale);

            TmpLine.material = buildingBlackMaterial;
            TmpLine.SetWidth(0.2f, 0.2f);
        }   //  for (int i=0;i<blackLines;i++)

        // The root is placed first and then turned about its own position, so the turns change its
        // orientation without moving it.
        TmpGameObject.transform.position = currentPos;
        TmpGameObject.transform.RotateAround(TmpGameObject.transform.position, transform.right, -90.0f);
        TmpGameObject.transform.RotateAround(TmpGameObject.transform.position, transform.up, -90.0f);
    }   //  CreateBuilding()

    /// <summary>
    /// Builds the item list from ObjectsStates.txt, one fixed-column record per item. List order is
    /// the file order, and other code depends on it: indices 0 to 6 get ship stats and 16 to 22 are
    /// cloned for key doors.
    /// </summary>
    public void CreateItems()
    {
        using StreamReader inp_stm = new StreamReader("data/ObjectsStates.txt");
        string lineData;

        // Exactly 63 records are read. A shorter file gives a null line, and the following
        // Substring call throws.
        for (int i = 0; i < 63; i++)
        {
            Item TmpInvObject = new Item();
            items.Add(TmpInvObject);

            TmpInvObject.sold = false;

            lineData = inp_stm.ReadLine();
            // The first nine characters plus .txt name the geometry file. Two-digit hex fields sit
            // at 22 (room), 37, 39, 54, 71 and 73, and four-digit hex fields at 33 and 67. For
            // example 1A at column 22 gives room 26.
            TmpInvObject.fileName = lineData.Substring(0, 9) + ".txt";
            TmpInvObject.roomIndex = Int32.Parse(lineData.Substring(22, 2), System.Globalization.NumberStyles.HexNumber);
            TmpInvObject.locX = Int32.Parse(lineData.Substring(33, 4), System.Globalization.NumberStyles.HexNumber);
            TmpInvObject.x = Int32.Parse(lineData.Substring(37, 2), System.Globalization.NumberStyles.HexNumber);
            TmpInvObject.x1 = Int32.Parse(lineData.Substring(39, 2), System.Globalization.NumberStyles.HexNumber);
            TmpInvObject.z = Int32.Parse(lineData.Substring(54, 2), System.Globalization.NumberStyles.HexNumber);
            TmpInvObject.locY = Int32.Parse(lineData.Substring(67, 4), System.Globalization.NumberStyles.HexNumber);
            TmpInvObject.y = Int32.Parse(lineData.Substring(71, 2), System.Globalization.NumberStyles.HexNumber);
            TmpInvObject.y1 = Int32.Parse(lineData.Substring(73, 2), System.Globalization.NumberStyles.HexNumber);

            // Defaults for every item. The switch below overrides them for the first seven records
            // only, giving each a ship type with ground and air speed, altitude ceiling, take-off
            // value and tilt.
            TmpInvObject.shipType = shipTypeEnum.NONE;
            TmpInvObject.shipTakeOff = 0.0f;
            TmpInvObject.shipTilt = false;
            TmpInvObject.maxRotationSpeed = 1.0f;
            TmpInvObject.rotationAcceleration = 0.7f;
            TmpInvObject.rotationSlowdown = 0.98f;
            TmpInvObject.distantObject = null;

            switch (i)
            {
                case 0:     //  Дротик
                    TmpInvObject.shipType = shipTypeEnum.DART;
                    TmpInvObject.maxSpeedGround = 624;
                    TmpInvObject.maxSpeedAir = 2498;
                    TmpInvObject.maxAltitude = 23000;
                    TmpInvObject.reverseSpeedCrash = 0;
                    TmpInvObject.shipTakeOff = 10.0f;
                    TmpInvObject.shipTilt = true;
                    break;
                case 1:     //  Подвойка
                    TmpInvObject.shipType = shipTypeEnum.HOVERCAR;
                    TmpInvObject.maxSpeedGround = 419;
                    TmpInvObject.maxSpeedAir = 0;
                    TmpInvObject.maxAltitude = 0;
                    TmpInvObject.reverseSpeedCrash = 0;
                    break;
                case 2:     //  Конкорд
                    TmpInvObject.shipType = shipTypeEnum.CONCORDE;
                    TmpInvObject.maxSpeedGround = 935;
                    TmpInvObject.maxSpeedAir = 3742;
                    TmpInvObject.maxAltitude = 87000;
                    TmpInvObject.reverseSpeedCrash = 0;
                    TmpInvObject.shipTakeOff = 10.0f;
                    break;
                case 3:     //  Гексапод
                    TmpInvObject.shipType = shipTypeEnum.HEXAPOD;
                    TmpInvObject.maxSpeedGround = 208;
                    TmpInvObject.maxSpeedAir = 832;
                    TmpInvObject.maxAltitude = 13000;
                    TmpInvObject.reverseSpeedCrash = 0;
                    TmpInvObject.shipTakeOff = 10.0f;
                    TmpInvObject.shipTilt = true;
                    TmpInvObject.maxRotationSpeed = 1.7f;
                    TmpInvObject.rotationAcceleration = 0.9f;
                    TmpInvObject.rotationSlowdown = 0.99f;
                    break;
                case 4:     //  Скоростилка
                    TmpInvObject.shipType = shipTypeEnum.SPEEDCAR;
                    TmpInvObject.maxSpeedGround = 1921;
                    TmpInvObject.maxSpeedAir = 0;
                    TmpInvObject.maxAltitude = 0;
                    TmpInvObject.reverseSpeedCrash = 0;
                    break;
                case 5:     //  Твердый сыр
                    TmpInvObject.shipType = shipTypeEnum.CHEESE;
                    TmpInvObject.maxSpeedGround = 1249;
                    TmpInvObject.maxSpeedAir = 4996;
                    TmpInvObject.maxAltitude = 104000;
                    TmpInvObject.reverseSpeedCrash = 0;
                    TmpInvObject.shipTakeOff = 10.0f;
                    break;
                case 6:     //  Модуль межзвездный
                    TmpInvObject.shipType = shipTypeEnum.INTERSTELLAR;
                    TmpInvObject.maxSpeedGround = 0;
                    TmpInvObject.maxSpeedAir = 0;
                    TmpInvObject.maxAltitude = 0;
                    TmpInvObject.reverseSpeedCrash = 0;
                    break;
            }

            // Only the exact text YES at column 84 (heavy) or 98 (pick up) sets the flag; any
            // other text clears it.
            if (lineData.Substring(84, 3).Equals("YES"))
                TmpInvObject.heavy = true;
            else
                TmpInvObject.heavy = false;

            if (lineData.Substring(98, 3).Equals("YES"))
                TmpInvObject.pickUp = true;
            else
                TmpInvObject.pickUp = false;

            // The name runs from column 109 to the end of the line. A shorter line throws, and
            // trailing spaces stay part of the name, which matters for the exact-match switch
            // below.
            TmpInvObject.name = lineData.Substring(109, lineData.Length - 109);

            // Key items are recognised by exact name and get the door type they match; any other
            // name keeps NORMAL.
            TmpInvObject.keyType = doorTypeEnum.NORMAL;
            switch (TmpInvObject.name)
            {
                case "Photon Emitter": TmpInvObject.keyType = doorTypeEnum.PHOTON_EMITTER; break;
                case "Triangle Key": TmpInvObject.keyType = doorTypeEnum.TRIANGLE_OBJ; break;
                case "A Key": TmpInvObject.keyType = doorTypeEnum.A_FRAME_OBJ; break;
                case "Pentagon Key": TmpInvObject.keyType = doorTypeEnum.PENTAGON_OBJ; break;
                case "Tri-top Key": TmpInvObject.keyType = doorTypeEnum.TRIANGLE_TOP_OBJ; break;
                case "Hexagon Key": TmpInvObject.keyType = doorTypeEnum.HEXAGON_OBJ; break;
                case "V Key": TmpInvObject.keyType = doorTypeEnum.V_FRAME_OBJ; break;
                case "Trunc-tri-top Key": TmpInvObject.keyType = doorTypeEnum.TRUNC_TRI_TOP_OBJ; break;
            }

            // CreateItem needs fileName and name, which are both set above, and fills in
            // gameObject, radius and the item-space box.
            CreateItem(TmpInvObject);
        }
    }  //  CreateItems()

    /// <summary>
    /// Puts every item either inside a room or in the surface world, then records special items and
    /// registers far-visible ones as distant objects. It relies on CreateRooms having already moved
    /// each room root to its final place.
    /// </summary>
    public void PlaceItems()
    {
        for (int i = 0; i < items.Count; i++)
        {
            Item item = items[i];
            int roomIdx = item.roomIndex;

            // Room 0 and numbers outside the list fall to the world branch. A two-digit hex room
            // can reach 255, so values 175 to 255 land here too.
            if (roomIdx > 0 && roomIdx < rooms.Count)
            {
                Room room = rooms[roomIdx];

                // A non-zero x1 or y1 adds half a cell. With x 4, x1 non-zero, y 2, y1 0 and
                // yLength 10, tmpX becomes 4.5 and tmpY becomes 8, giving an offset of (13.5, z,
                // 24) from the room root.
                float tmpX = item.x;    // Vertical
                if (item.x1 != 0)
                    tmpX += 0.5f;

                float tmpY = item.y;        //  Horizontal
                if (item.y1 != 0)
                    tmpY += 0.5f;

                if (item.name.Equals("Bed"))
                    tmpX -= 1.0f;

                // The horizontal coordinate is counted from the far wall, the same flip
                // CreateDoors applies with yLength − door.y.
                tmpY = room.yLength - tmpY;


                float tmpZ = item.z;
                // z is used unscaled as height. The item is positioned in world space but not
                // parented to the room.
                item.gameObject.transform.position = room.gameObject.transform.position + new Vector3(tmpX * roomScale, tmpZ, tmpY * roomScale);
            }
            else
            {
                float x = 0.0f;
                float y = 0.0f;
                float z = 0.0f;

                // Room 0 items take grid coordinates with locY mapped to world x and locX to world
                // z. For example locX 8 and locY 12 give (6000, 0, 4000). Other out-of-range rooms
                // start at the origin unless a case below sets a position.
                if (roomIdx == 0)
                {
                    x = item.locY * scale;
                    z = item.locX * scale;
                }

                switch (item.fileName)
                {
                    case "Object_01.txt":   // Planet
                        x = 4030.0f;
                        z = 4060.0f;
                        break;
                    // Prestinium is fixed at (4015, 0, 4030), the same x and z as the orbit start
                    // in Start.
                    case "Object_0A.txt":   // Prestinium
                        prestinium = item.gameObject;
                        x = 4015.0f;
                        z = 4030.0f;
                        break;
                    // The orbital complex is raised by its item-space height. 64997 is also the
                    // height of the elevator 8 box in CreateElevators.
                    case "Object_3F.txt":   // Orbital complex
                        orbitalComplex = item.gameObject;
                        float orbital_complex_height = item.maxPos.y - item.minPos.y;
                        y = 64997.0f - orbital_complex_height / 2.0f;
                        break;
                }

                item.gameObject.transform.position = new Vector3(x, y, z);

                switch (item.fileName)
                {
                    // The bullet item and the UFO item start hidden, and the bullet is also shrunk
                    // to a fifth. Object_0B is hidden as well.
                    case "Object_0F.txt":
                        bulletItem = item;
                        item.gameObject.SetActive(false);
                        item.gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                        break;
                    case "Object_0E.txt":
                        UFOItem = item;
                        item.gameObject.SetActive(false);
                        break;
                    case "Object_0B.txt":
                        item.gameObject.SetActive(false);   //  Невидимый астероид
                        break;
                    case "Object_3F.txt":
                        orbitalItem = item;
                        // The orbital complex is registered before its bounds are shifted below.
                        // Its originalPosition is the position just set, and the later turn about
                        // its own position keeps that position.
                        AddDistantObject(item.gameObject, item, true);
                        break;
                    case "Object_01.txt":
                    case "Object_0A.txt":
                    case "Object_3D.txt":
                    case "Object_3E.txt":
                        AddDistantObject(item.gameObject, item, false);
                        break;
                }

                // The item-space box is moved to world by translation only; the quarter turn that
                // follows does not change minPos and maxPos.
                item.minPos += item.gameObject.transform.position;
                item.maxPos += item.gameObject.transform.position;

                // Rotate objects
                item.gameObject.transform.RotateAround(item.gameObject.transform.position, transform.up, 90.0f);
            }
        }
    }   //  PlaceItems()

    /// <summary>
    /// Records a GameObject's current position and scale so UpdateDistantObjects can move it and
    /// later put it back. A null item marks a street; otherwise the item gets a back-link so it can
    /// find its entry.
    /// </summary>
    public void AddDistantObject(GameObject game_object, Item item, bool is_orbitalComplex)
    {
        bool is_street = false;

        DistantObject tmpDistantObject = new DistantObject();
        distantObjects.Add(tmpDistantObject);

        tmpDistantObject.itemSize = 0.0f;

        if (item == null)
        {
            is_street = true;
        }
        else
        {
            // itemSize is two thirds of the item radius. Radius 40 gives 26.67, which pushes the
            // switch distance in UpdateDistantObjects to about 601 units.
            tmpDistantObject.itemSize = item.radius / 1.5f;
        }

        tmpDistantObject.gameObject = game_object;
        tmpDistantObject.item = item;
        tmpDistantObject.originalPosition = game_object.transform.position;
        tmpDistantObject.originalScale = game_object.transform.localScale;
        tmpDistantObject.isStreet = is_street;
        tmpDistantObject.isOrbitalComplex = is_orbitalComplex;

        if (item != null)
            item.distantObject = tmpDistantObject;
    }   //  AddDistantObject()

    /// <summary>
    /// Takes the first entry for this GameObject off the list and restores its recorded position
    /// and scale, so it stops being pulled to the near shell; it also clears the item's back-link.
    /// If no entry matches, nothing changes.
    /// </summary>
    public void RemoveDistantObject(GameObject game_object)
    {
        for (int i=0;i<distantObjects.Count;i++)
        {
            DistantObject d_o = distantObjects[i];

            if (d_o.gameObject == game_object)
            {
                game_object.transform.position = d_o.originalPosition;
                game_object.transform.localScale = d_o.originalScale;
                if (d_o.item != null)
                    d_o.item.distantObject = null;

                distantObjects.RemoveAt(i);
                break;
            }
        }
    }   //  RemoveDistantObject()
    
    /// <summary>
    /// Parses Rooms.txt into 175 rooms and builds each room's geometry as it goes, then builds all
    /// doors in a second pass.
    /// </summary>
    public void CreateRooms()
    {
        using StreamReader inp_stm = new StreamReader("data/Rooms.txt");
        string lineData;

        // The first eight lines are skipped as a header, and the ninth is read just below as room
        // 0's first line.
        for (int i = 0; i < 8; i++)
            lineData=inp_stm.ReadLine();

        //  Создаем 175 комнат
        lineData = inp_stm.ReadLine();
        // lineData always holds the next unread record line. Each pass parses it as this room's
        // header, then the attribute loop reads ahead and leaves in lineData the first line it did
        // not use, which becomes the next room's header.
        for (int i = 0; i < 175; i++)
        {
            Room room = new Room();
            rooms.Add(room);

            room.roomIndex = i;
            room.elevator = null;
            room.doors = new List<Door>();
            room.walls = new List<GameObject>();

            room.darkRoom = false;
            room.photonRoom = false;

            // Three decimal digits at each of 17, 31 and 44 give the size along x, along the
            // file's horizontal axis (Unity z) and in height, in room units. A single 1 at column
            // 64 marks a transporter.
            room.xLength = Int32.Parse(lineData.Substring(17, 3));      //  Vertical
            room.yLength = Int32.Parse(lineData.Substring(31, 3));      //  Horizontal
            room.height = Int32.Parse(lineData.Substring(44, 3));

            room.isTransporter = Int32.Parse(lineData.Substring(64, 1)) == 1;

            // set BackgroundColor
            int r, g, b;
            // Each channel is one hex digit divided by 15, so digits F, 8, 0 give (1, 0.533, 0).
            // Alpha is not set here.
            r = Int32.Parse(lineData.Substring(77, 1), System.Globalization.NumberStyles.HexNumber);
            g = Int32.Parse(lineData.Substring(78, 1), System.Globalization.NumberStyles.HexNumber);
            b = Int32.Parse(lineData.Substring(79, 1), System.Globalization.NumberStyles.HexNumber);
            room.backgroundColor.r = r / 15.0f;
            room.backgroundColor.g = g / 15.0f;
            room.backgroundColor.b = b / 15.0f;
            // set LinesColor
            r = Int32.Parse(lineData.Substring(92, 1), System.Globalization.NumberStyles.HexNumber);
            g = Int32.Parse(lineData.Substring(93, 1), System.Globalization.NumberStyles.HexNumber);
            b = Int32.Parse(lineData.Substring(94, 1), System.Globalization.NumberStyles.HexNumber);
            room.linesColor.r = r / 15.0f;
            room.linesColor.g = g / 15.0f;
            room.linesColor.b = b / 15.0f;

            room.name = "";
            room.pointA = 0;
            room.pointB = 0;
            room.destinationRoom = 0;
            lineData = inp_stm.ReadLine();

            // Only the stream end stops this loop, besides the breaks below.
            while (!inp_stm.EndOfStream)
            {
                // Attribute lines are recognised by text starting at column 2. A line shorter than
                // the compared span makes Substring throw, and any other text ends this room's
                // attributes without using up the line.
                if (lineData.Substring(2, 7).Equals("PROMPT:"))
                {
                    // The name drops the first ten characters and the final one, then trims
                    // spaces.
                    room.name = lineData.Substring(10, lineData.Length - 11).Trim();
                    lineData = inp_stm.ReadLine();
                }
                else if (lineData.Substring(2, 9).Equals("DARK ROOM"))
                {
                    // A dark-room line marks the room and ends its attribute list; the line read
                    // after it is left as the next room's header.
                    room.darkRoom = true;
                    lineData = inp_stm.ReadLine();
                    break;
                }
                else if (lineData.Substring(2, 6).Equals("Door X"))
                {
                    Door door = new Door();
                    room.doors.Add(door);

                    // Door position is two four-digit decimal fields at 9 and 17 in room units.
                    // The destination is a two-digit hex room number at 29, and the door type is
                    // the text from 39 to the end.
                    door.x = Int32.Parse(lineData.Substring(9, 4));
                    door.y = Int32.Parse(lineData.Substring(17, 4));

                    door.destinationRoom = Int32.Parse(lineData.Substring(29, 2), System.Globalization.NumberStyles.HexNumber);

                    // For a transporter room the room-level destination follows its doors, so with
                    // several doors the last one read wins.
                    if (room.isTransporter)
                    {
                        room.destinationRoom = door.destinationRoom;
                    }
                    switch (lineData.Substring(39, lineData.Length - 39))
                    {
                        case "TRANSPORTER_2WAY": door.doorType = doorTypeEnum.TRANSPORTER_2WAY; break;
                        case "TRANSPORTER_1WAY": door.doorType = doorTypeEnum.TRANSPORTER_1WAY; break;
                        case "PHOTON_EMITTER": door.doorType = doorTypeEnum.PHOTON_EMITTER; break;
                        case "ELEVATOR_DOWN": door.doorType = doorTypeEnum.ELEVATOR_DOWN; break;
                        case "ELEVATOR_UP": door.doorType = doorTypeEnum.ELEVATOR_UP; break;
                        case "TRIANGLE_OBJ$11": door.doorType = doorTypeEnum.TRIANGLE_OBJ; break;
                        case "A_FRAME_OBJ$12": door.doorType = doorTypeEnum.A_FRAME_OBJ; break;
                        case "PENTAGON_OBJ$13": door.doorType = doorTypeEnum.PENTAGON_OBJ; break;
                        case "TRIANGLE_TOP_OBJ$14": door.doorType = doorTypeEnum.TRIANGLE_TOP_OBJ; break;
                        case "HEXAGON_OBJ$16": door.doorType = doorTypeEnum.HEXAGON_OBJ; break;
                        case "V_FRAME_OBJ$15": door.doorType = doorTypeEnum.V_FRAME_OBJ; break;
                        case "TRUNC-TRI-TOP_OBJ$17": door.doorType = doorTypeEnum.TRUNC_TRI_TOP_OBJ; break;
                        case "NORMAL": door.doorType = doorTypeEnum.NORMAL; break;
                        default: door.doorType = doorTypeEnum.NORMAL; break;
                    }

                    // A literal EOF line ends this room and stays in lineData. Parsing it as a
                    // header would throw, so it can only follow the last room. An optional PointA
                    // line gives two hex numbers at columns 10 and 22.
                    lineData = inp_stm.ReadLine();
                    if (lineData.Equals("EOF"))
                        break;
                    
                    if (lineData.Substring(2, 6).Equals("PointA"))
                    {
                        room.pointA = Int32.Parse(lineData.Substring(10, 2), System.Globalization.NumberStyles.HexNumber);
                        room.pointB = Int32.Parse(lineData.Substring(22, 2), System.Globalization.NumberStyles.HexNumber);

                        lineData = inp_stm.ReadLine();
                    }   //  if (lineData.Substring(2, 6).Equals("PointA"))
                }   //  else if (lineData.Substring(2, 6).Equals("Door X"))
                else
                    break;
            }   //  for

            // Room 16's name is replaced after parsing, whatever its PROMPT line said.
            if (i == 16)
                room.name = "COMMUNICATION ROOM";

            // CreateRoom reads rooms[i], so the room is added above first. Doors wait for the loop
            // below because a one-way transporter door looks up its destination room, which may
            // come later in the file.
            CreateRoom(i);
        }   //  for (int i = 0; i < 175; i++)

        for (int idx = 0; idx < rooms.Count; idx++)
        {
            Room room = rooms[idx];
            CreateDoors(room, idx);
        }
    }   //  CreateRooms()

    /// <summary>
    /// Builds a room as an inactive root at the origin holding six thin coloured slabs, a point
    /// light and twelve edge lines. File x maps to Unity x, the file's horizontal y to Unity z and
    /// height to Unity y, each times roomScale, so a 4 × 6 × 2 room spans 12 × 18 × 6 units.
    /// </summary>
    private void CreateRoom(int index)
    {
        GameObject TmpGameObject = new GameObject();
        LineRenderer TmpLine = TmpGameObject.AddComponent<LineRenderer>();

        Room roomObject = rooms[index];

        TmpGameObject.name = "Room " + index.ToString() + roomObject.name;
        roomObject.gameObject = TmpGameObject;
        // Rooms are created hidden, and nothing in this class activates them again.
        roomObject.gameObject.SetActive(false);

        float tmp_minX = 0.0f;
        float tmp_maxX = roomObject.xLength;

        float tmp_minY = 0.0f;
        float tmp_maxY = roomObject.yLength;

        float tmp_minZ = 0.0f;
        float tmp_maxZ = roomObject.height;

        float tmp_mX = (tmp_minX + tmp_maxX) / 2.0f;
        float tmp_mZ = (tmp_minZ + tmp_maxZ) / 2.0f;
        float tmp_mY = (tmp_minY + tmp_maxY) / 2.0f;

        if (index == 1)
        {
            room0906 = roomObject;
        }

        // First wall
        GameObject wall;
        // Each slab is a cube 0.01 thick, pushed 0.01 outside its box face so the edge lines drawn
        // exactly on the faces stay in front of the colour. The first two walls close z = 0 and z
        // = max, the next two x = 0 and x = max.
        wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        roomObject.walls.Add(wall);
        wall.transform.SetParent(TmpLine.transform);
        wall.transform.localPosition = new Vector3(roomScale * tmp_mX, roomScale * tmp_mZ, roomScale * tmp_minY - 0.01f);
        wall.transform.localScale = new Vector3(roomScale * roomObject.xLength, roomScale * roomObject.height, 0.01f);
        wall.GetComponent<MeshRenderer>().material.color = roomObject.backgroundColor;

        // Second wall
        wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        roomObject.walls.Add(wall);
        wall.transform.SetParent(TmpLine.transform);
        wall.transform.localPosition = new Vector3(roomScale * tmp_mX, roomScale * tmp_mZ, roomScale * tmp_maxY + 0.01f);
        wall.transform.localScale = new Vector3(roomScale * roomObject.xLength, roomScale * roomObject.height, 0.01f);
        wall.GetComponent<MeshRenderer>().material.color = roomObject.backgroundColor;

        // Third wall
        wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        roomObject.walls.Add(wall);
        wall.transform.SetParent(TmpLine.transform);
        wall.transform.localPosition = new Vector3(roomScale * tmp_minX - 0.01f, roomScale * tmp_mZ, roomScale * tmp_mY);
        wall.transform.localScale = new Vector3(0.01f, roomScale * roomObject.height, roomScale * roomObject.yLength);
        wall.GetComponent<MeshRenderer>().material.color = roomObject.backgroundColor;

        // Fourth wall
        wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        roomObject.walls.Add(wall);
        wall.transform.SetParent(TmpLine.transform);
        wall.transform.localPosition = new Vector3(roomScale * tmp_maxX + 0.01f, roomScale * tmp_mZ, roomScale * tmp_mY);
        wall.transform.localScale = new Vector3(0.01f, roomScale * roomObject.height, roomScale * roomObject.yLength);
        wall.GetComponent<MeshRenderer>().material.color = roomObject.backgroundColor;

        // Floor
        wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        roomObject.walls.Add(wall);
        wall.transform.SetParent(TmpLine.transform);
        wall.transform.localPosition = new Vector3(roomScale * tmp_mX, roomScale * tmp_minZ - 0.01f, roomScale * tmp_mY);
        wall.transform.localScale = new Vector3(roomScale * roomObject.xLength, 0.01f, roomScale * roomObject.yLength);
        wall.GetComponent<MeshRenderer>().material.color = roomObject.backgroundColor;

        // Ceiling
        wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        roomObject.walls.Add(wall);
        wall.transform.SetParent(TmpLine.transform);
        wall.transform.localPosition = new Vector3(roomScale * tmp_mX, roomScale * tmp_maxZ + 0.01f, roomScale * tmp_mY);
        wall.transform.localScale = new Vector3(roomScale * roomObject.xLength, 0.01f, roomScale * roomObject.yLength);
        wall.GetComponent<MeshRenderer>().material.color = roomObject.backgroundColor;

        // Create interior light
        GameObject lightGameObj = new GameObject("Light");
        // The light sits at the room's centre and is tinted with the background colour.
        lightGameObj.transform.SetParent(TmpLine.transform);
        Light l = lightGameObj.AddComponent<Light>();
        roomObject.lightComp = l;
        l.color = roomObject.backgroundColor;
        l.range = 1000;
        l.intensity = 1.5f;
        lightGameObj.transform.localPosition = new Vector3(roomScale * tmp_mX, roomScale * tmp_mZ, roomScale * tmp_mY);

        // Create room lines
        for (int i = 0; i < 12; i++)
        {
            TmpGameObject = new GameObject();
            LineRenderer line = TmpGameObject.AddComponent<LineRenderer>();

            TmpGameObject.name = "Line_" + i.ToString();
            line.useWorldSpace = false;
            line.transform.SetParent(TmpLine.transform);

            float x1 = 0.0f;
            float y1 = 0.0f;
            float z1 = 0.0f;

            float x2 = 0.0f;
            float y2 = 0.0f;
            float z2 = 0.0f;

            switch (i)
            {
                // The twelve cases trace every box edge once. Cases 0 to 7 cover the z = 0 and z =
                // max faces (x-direction edges at floor and ceiling plus four uprights), and cases
                // 8 to 11 cover the four z-direction edges.
                case 0: x1 = tmp_minX; x2 = tmp_maxX; z1 = tmp_minY; z2 = tmp_minY; y1 = tmp_minZ; y2 = tmp_minZ; break;
                case 1: x1 = tmp_minX; x2 = tmp_minX; z1 = tmp_minY; z2 = tmp_minY; y1 = tmp_minZ; y2 = tmp_maxZ; break;

                case 2: x1 = tmp_minX; x2 = tmp_maxX; z1 = tmp_minY; z2 = tmp_minY; y1 = tmp_maxZ; y2 = tmp_maxZ; break;
                case 3: x1 = tmp_maxX; x2 = tmp_maxX; z1 = tmp_minY; z2 = tmp_minY; y1 = tmp_minZ; y2 = tmp_maxZ; break;

                case 4: x1 = tmp_minX; x2 = tmp_maxX; z1 = tmp_maxY; z2 = tmp_maxY; y1 = tmp_minZ; y2 = tmp_minZ; break;
                case 5: x1 = tmp_minX; x2 = tmp_minX; z1 = tmp_maxY; z2 = tmp_maxY; y1 = tmp_minZ; y2 = tmp_maxZ; break;

                case 6: x1 = tmp_minX; x2 = tmp_maxX; z1 = tmp_maxY; z2 = tmp_maxY; y1 = tmp_maxZ; y2 = tmp_maxZ; break;
                case 7: x1 = tmp_maxX; x2 = tmp_maxX; z1 = tmp_maxY; z2 = tmp_maxY; y1 = tmp_minZ; y2 = tmp_maxZ; break;

                case 8: x1 = tmp_minX; x2 = tmp_minX; z1 = tmp_minY; z2 = tmp_maxY; y1 = tmp_minZ; y2 = tmp_minZ; break;
                case 9: x1 = tmp_minX; x2 = tmp_minX; z1 = tmp_minY; z2 = tmp_maxY; y1 = tmp_maxZ; y2 = tmp_maxZ; break;

                case 10: x1 = tmp_maxX; x2 = tmp_maxX; z1 = tmp_minY; z2 = tmp_maxY; y1 = tmp_minZ; y2 = tmp_minZ; break;
                case 11: x1 = tmp_maxX; x2 = tmp_maxX; z1 = tmp_minY; z2 = tmp_maxY; y1 = tmp_maxZ; y2 = tmp_maxZ; break;
            }

            Vector3 v1 = new Vector3(x1 * roomScale, y1 * roomScale, z1 * roomScale);
            Vector3 v2 = new Vector3(x2 * roomScale, y2 * roomScale, z2 * roomScale);


            line.SetPosition(0, v1);
            line.SetPosition(1, v2);

            // Reading line.material right after assigning gives this renderer its own copy, so
            // each room's line colour stays off the shared itemsMaterial.
            line.material = itemsMaterial;
            line.material.color = roomObject.linesColor;
            line.SetWidth(0.1f, 0.1f);
        }

    }   //  CreateRoom()

    /// <summary>
    /// Gives each door a drawn outline or key object and decides which wall it is on. It records
    /// the door's span along that wall and a standing point 0.7 inside the room. Door shapes lie in
    /// the local XY plane, ±0.66 wide and 2.4 tall. The room root is still at the origin here, so
    /// the room shift is added by hand before the root moves at the end.
    /// </summary>
    private void CreateDoors(Room roomObject, int index)
    {
        // Rooms are laid in a row 100 units apart along x and 21 units down; room 7 sits at (700,
        // −21, 0). A room wider than 100 units would overlap the next one.
        Vector3 shift = new Vector3(index * 100.0f, -21.0f, 0.0f);
        for (int i = 0; i < roomObject.doors.Count; i++)
        {
            Door door = roomObject.doors[i];
            GameObject TmpGameObject = new GameObject();

            bool keyObject = false;

            float keyShift;

            switch (door.doorType)
            {
                // Photon emitter: a three-sided frame, a peak rising from half height on each side
                // to 0.8 of the height at the centre, and a crossbar at half height.
                case doorTypeEnum.PHOTON_EMITTER:
                    // Create photon emitter door
                    LineRenderer Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line0";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(-doorWidth * doorScale, 0.0f, 0.0f));
                    Line.SetPosition(1, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line1";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line2";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale, 0.0f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line3";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(-doorWidth * doorScale, doorHeight * doorScale * 0.5f, 0.0f));
                    Line.SetPosition(1, new Vector3(0.0f, doorHeight * doorScale * 0.8f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line4";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(0.0f, doorHeight * doorScale * 0.8f, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale, doorHeight * doorScale * 0.5f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line5";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(doorWidth * doorScale, doorHeight * doorScale * 0.5f, 0.0f));
                    Line.SetPosition(1, new Vector3(-doorWidth * doorScale, doorHeight * doorScale * 0.5f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);
                    break;

                // Key doors are clones of the item at the given index in ObjectsStates.txt order,
                // so the file order of items 16 to 22 decides which object each door shows.
                case doorTypeEnum.TRIANGLE_OBJ:
                    keyObject = true;
                    TmpGameObject = CreateKeyDoor(door.doorType, 16, TmpGameObject);
                    break;

                case doorTypeEnum.A_FRAME_OBJ:
                    keyObject = true;
                    TmpGameObject = CreateKeyDoor(door.doorType, 17, TmpGameObject);
                    break;

                case doorTypeEnum.PENTAGON_OBJ:
                    keyObject = true;
                    TmpGameObject = CreateKeyDoor(door.doorType, 18, TmpGameObject);
                    break;

                case doorTypeEnum.TRIANGLE_TOP_OBJ:
                    keyObject = true;
                    TmpGameObject = CreateKeyDoor(door.doorType, 19, TmpGameObject);
                    break;

                case doorTypeEnum.HEXAGON_OBJ:
                    keyObject = true;
                    TmpGameObject = CreateKeyDoor(door.doorType, 21, TmpGameObject);
                    break;

                case doorTypeEnum.V_FRAME_OBJ:
                    keyObject = true;
                    TmpGameObject = CreateKeyDoor(door.doorType, 20, TmpGameObject);
                    break;

                case doorTypeEnum.TRUNC_TRI_TOP_OBJ:
                    keyObject = true;
                    TmpGameObject = CreateKeyDoor(door.doorType, 22, TmpGameObject);
                    break;

                // Elevator up: the frame plus a thinner arrow, a shaft from the floor to 0.8
                // height topped by a triangle pointing up. The down case below mirrors it, with
                // the triangle at the floor.
                case doorTypeEnum.ELEVATOR_UP:
                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line0";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(-doorWidth * doorScale, 0.0f, 0.0f));
                    Line.SetPosition(1, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line1";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line2";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale, 0.0f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line3";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(0.0f, 0.0f, 0.0f));
                    Line.SetPosition(1, new Vector3(0.0f, doorHeight * doorScale * 0.8f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.05f, 0.05f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line4";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(0.0f, doorHeight * doorScale * 0.8f, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale * -0.3f, doorHeight * doorScale * 0.6f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.05f, 0.05f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line5";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(doorWidth * doorScale * -0.3f, doorHeight * doorScale * 0.6f, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale * 0.3f, doorHeight * doorScale * 0.6f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.05f, 0.05f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line6";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(doorWidth * doorScale * 0.3f, doorHeight * doorScale * 0.6f, 0.0f));
                    Line.SetPosition(1, new Vector3(0.0f, doorHeight * doorScale * 0.8f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.05f, 0.05f);
                    break;

                case doorTypeEnum.ELEVATOR_DOWN:
                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line0";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(-doorWidth * doorScale, 0.0f, 0.0f));
                    Line.SetPosition(1, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line1";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line2";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale, 0.0f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line3";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(0.0f, doorHeight * doorScale * 0.8f, 0.0f));
                    Line.SetPosition(1, new Vector3(0.0f, 0.0f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.05f, 0.05f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line4";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(0.0f, 0.0f, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale * -0.3f, doorHeight * doorScale * 0.2f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.05f, 0.05f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line5";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(doorWidth * doorScale * -0.3f, doorHeight * doorScale * 0.2f, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale * 0.3f, doorHeight * doorScale * 0.2f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.05f, 0.05f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line6";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(doorWidth * doorScale * 0.3f, doorHeight * doorScale * 0.2f, 0.0f));
                    Line.SetPosition(1, new Vector3(0.0f, 0.0f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.05f, 0.05f);
                    break;

                // Transporter types have no case of their own, so they land here with NORMAL and
                // unknown types and share the plain three-sided frame.
                case doorTypeEnum.NORMAL:
                default:
                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line0";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(-doorWidth * doorScale, 0.0f, 0.0f));
                    Line.SetPosition(1, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line1";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    Line = new GameObject().AddComponent<LineRenderer>();
                    Line.name = "Line2";
                    Line.useWorldSpace = false;
                    Line.transform.SetParent(TmpGameObject.transform);
                    Line.SetPosition(0, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                    Line.SetPosition(1, new Vector3(doorWidth * doorScale, 0.0f, 0.0f));
                    Line.material = itemsMaterial;
                    Line.material.color = roomObject.linesColor;
                    Line.SetWidth(0.1f, 0.1f);

                    // Two-way transporters add both diagonals, drawing an X across the frame.
                    if (door.doorType == doorTypeEnum.TRANSPORTER_2WAY)
                    {
                        Line = new GameObject().AddComponent<LineRenderer>();
                        Line.name = "Line3";
                        Line.useWorldSpace = false;
                        Line.transform.SetParent(TmpGameObject.transform);
                        Line.SetPosition(0, new Vector3(-doorWidth * doorScale, 0.0f, 0.0f));
                        Line.SetPosition(1, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                        Line.material = itemsMaterial;
                        Line.material.color = roomObject.linesColor;
                        Line.SetWidth(0.1f, 0.1f);

                        Line = new GameObject().AddComponent<LineRenderer>();
                        Line.name = "Line4";
                        Line.useWorldSpace = false;
                        Line.transform.SetParent(TmpGameObject.transform);
                        Line.SetPosition(0, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                        Line.SetPosition(1, new Vector3(doorWidth * doorScale, 0.0f, 0.0f));
                        Line.material = itemsMaterial;
                        Line.material.color = roomObject.linesColor;
                        Line.SetWidth(0.1f, 0.1f);
                    }
                    else if (door.doorType == doorTypeEnum.TRANSPORTER_1WAY)
                    {
                        // One diagonal whose slant shows the link. It runs from bottom left to top
                        // right only when this room is not a transporter and the destination
                        // room's own destination is this room; otherwise it runs from bottom right
                        // to top left. A destination of 175 or more makes the rooms lookup throw.
                        bool dr;
                        if (roomObject.isTransporter == true)
                            dr = false;
                        else if (rooms[door.destinationRoom].destinationRoom == index)
                            dr = true;
                        else
                            dr = false;

                        Line = new GameObject().AddComponent<LineRenderer>();
                        Line.name = "Line3";
                        Line.useWorldSpace = false;
                        Line.transform.SetParent(TmpGameObject.transform);
                        if (dr == true)
                        {
                            Line.SetPosition(0, new Vector3(-doorWidth * doorScale, 0.0f, 0.0f));
                            Line.SetPosition(1, new Vector3(doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                        }
                        else
                        {
                            Line.SetPosition(0, new Vector3(doorWidth * doorScale, 0.0f, 0.0f));
                            Line.SetPosition(1, new Vector3(-doorWidth * doorScale, doorHeight * doorScale, 0.0f));
                        }
                        Line.material = itemsMaterial;
                        Line.material.color = roomObject.linesColor;
                        Line.SetWidth(0.1f, 0.1f);
                    }   //  else if (d.doorType == doorTypeEnum.TRANSPORTER_1WAY)

                    break;
            }   //  switch

            // Plain doors are moved 0.01 room units inside their wall. Key doors then move 0.06
            // back the other way and end 0.05 beyond the wall plane.
            keyShift = 0.0f;
            if (keyObject)
                keyShift = 0.06f;

            // The wall is chosen from the door's file coordinates, truncated to whole units. y
            // equal to yLength gives wall 3, x equal to xLength gives wall 2, y at 0 gives wall 1,
            // and anything else gives wall 0. The added 0.5 centres the door in its unit cell.
            if ((int)door.y == roomObject.yLength)
            {
                door.wall = 3;
                door.x += 0.5f;
                door.y -= 0.01f;
                door.y += keyShift;
            }
            else if ((int)door.x == roomObject.xLength)
            {
                door.wall = 2;
                door.y += 0.5f;
                door.x -= 0.01f;
                door.x += keyShift;
            }
            else if ((int)door.x == 0 && (int)door.y == 0)
            {
                // A door at corner (0, 0) goes on wall 1, the y = 0 side that is xLength long,
                // when xLength is less than yLength; otherwise it goes on wall 0.
                if (roomObject.xLength < roomObject.yLength)
                {
                    door.wall = 1;
                    door.x += 0.5f;
                    door.y += 0.01f;
                    door.y -= keyShift;
                }
                else
                {
                    door.wall = 0;
                    door.y += 0.5f;
                    door.x += 0.01f;
                    door.x -= keyShift;
                }
            }
            else if ((int)door.y == 0)
            {
                door.wall = 1;
                door.x += 0.5f;
                door.y += 0.01f;
                door.y -= keyShift;
            }
            else
            {
                door.wall = 0;
                door.y += 0.5f;
                door.x += 0.01f;
                door.x -= keyShift;
            }

            // Local position with the same far-wall flip as item placement. A door at file (2, 6)
            // in a room with yLength 6 becomes wall 3, x 2.5, y 5.99, placed at (7.5, 0, 0.03).
            float local_x = door.x * roomScale;
            float local_y = (roomObject.yLength - door.y) * roomScale;

            // minPos and maxPos form a one-dimensional span along the wall in world units: z for
            // walls 0 and 2, x for walls 1 and 3. For the door above in room 4 they run from
            // 406.84 to 408.16.
            if (door.wall == 0 || door.wall == 2)
            {
                door.minPos = local_y - doorWidth * doorScale + shift.z;
                door.maxPos = local_y + doorWidth * doorScale + shift.z;
            }
            else
            {
                door.minPos = local_x - doorWidth * doorScale + shift.x;
                door.maxPos = local_x + doorWidth * doorScale + shift.x;
            }

            door.gameObject = TmpGameObject;
            TmpGameObject.name = roomObject.name + "_Door" + i.ToString();
            // Because the room root is still at the origin, the world position set next is also
            // the local one, and the door follows the root when it moves to shift.
            TmpGameObject.transform.SetParent(roomObject.gameObject.transform);
            TmpGameObject.transform.position = new Vector3(local_x, 0.0f, local_y);

            // Doors on the x = 0 and x = max walls get a quarter turn about this component's up
            // axis so they stand along those walls.
            if (door.wall == 0 || door.wall == 2)
                TmpGameObject.transform.RotateAround(TmpGameObject.transform.position, transform.up, 90.0f);


            // centerPos is 0.7 units into the room in front of the door, playerUpUnderground above
            // floor level, with the room shift added. Wall 3 lies at z ≈ 0, so its point gets +0.7
            // in z; wall 1 lies at z = max and gets −0.7.
            switch (door.wall)
            {
                case 0:
                    door.centerPos = new Vector3(TmpGameObject.transform.position.x + shift.x + 0.7f,
                                                 TmpGameObject.transform.position.y + playerUpUnderground + shift.y,
                                                 TmpGameObject.transform.position.z + shift.z);
                    break;
                case 1:
                    door.centerPos = new Vector3(TmpGameObject.transform.position.x + shift.x,
                                                 TmpGameObject.transform.position.y + playerUpUnderground + shift.y,
                                                 TmpGameObject.transform.position.z + shift.z - 0.7f);
                    break;
                case 2:
                    door.centerPos = new Vector3(TmpGameObject.transform.position.x + shift.x  - 0.7f,
                                                 TmpGameObject.transform.position.y + playerUpUnderground + shift.y,
                                                 TmpGameObject.transform.position.z + shift.z);
                    break;
                case 3:
                    door.centerPos = new Vector3(TmpGameObject.transform.position.x + shift.x,
                                                 TmpGameObject.transform.position.y + playerUpUnderground + shift.y,
                                                 TmpGameObject.transform.position.z + shift.z + 0.7f);
                    break;
            }
        }   //  for (int i = 0; i < roomObject.doors.Count; i++)

        // Moving the root now carries the walls, light, lines and doors that were built around the
        // origin.
        roomObject.gameObject.transform.position = shift;

        roomObject.center = new Vector3(roomObject.gameObject.transform.position.x + roomObject.xLength / 2.0f * roomScale,
                                           -21.0f,
                                           roomObject.gameObject.transform.position.z + roomObject.yLength / 2.0f * roomScale);

        // The walkable limits keep 0.6 units from each wall. For room 2 with xLength 4 they run
        // from x 200.6 to 211.4.
        roomObject.minX = 0.6f + roomObject.gameObject.transform.position.x;
        roomObject.maxX = roomScale * roomObject.xLength + roomObject.gameObject.transform.position.x - 0.6f;
        roomObject.minY = 0.6f + roomObject.gameObject.transform.position.z;
        roomObject.maxY = roomScale * roomObject.yLength + roomObject.gameObject.transform.position.z - 0.6f;
    }   //  CreateDoors()

    /// <summary>
    /// Replaces the passed placeholder with a full clone of items[index], wireframe children
    /// included, named after the item. The clone starts at the source item's transform until
    /// CreateDoors places it.
    /// </summary>
    private GameObject CreateKeyDoor(doorTypeEnum doorType, int index, GameObject TmpGameObject)
    {
        Item item = items[index];

        TmpGameObject = UnityEngine.Object.Instantiate(item.gameObject);
        TmpGameObject.name = item.name;

        switch (doorType)
        {
            case doorTypeEnum.TRIANGLE_OBJ:
            case doorTypeEnum.PENTAGON_OBJ:
            case doorTypeEnum.TRIANGLE_TOP_OBJ:
            case doorTypeEnum.HEXAGON_OBJ:
            case doorTypeEnum.V_FRAME_OBJ:
            case doorTypeEnum.TRUNC_TRI_TOP_OBJ:
                break;
            // Of the key types passed in, only A_FRAME_OBJ reaches this branch, so the A-frame
            // door alone gets the extra quarter turn.
            default:
                TmpGameObject.transform.RotateAround(TmpGameObject.transform.position, transform.up, 90.0f);
                break;
        }

        return TmpGameObject;
    }   //  CreateKeyDoor()

    /// <summary>
    /// Defines elevators for rooms 1 to 8 and links each elevator and room both ways. The x value
    /// lands in Unity z and y in Unity x, both as grid cells times scale.
    /// </summary>
    public void CreateElevators()
    {
        for (int i = 1; i <= 8; i++)
        {
            float x = 0.0f;
            float y = 0.0f;

            Elevator el = new Elevator();
            elevators.Add(el);
            el.room = rooms[i];
            rooms[i].elevator = el;

            bool disableElevShift = false;
            switch (i)
            {
                case 1: x = 9.0f; y = 6.0f; break;
                case 2: x = 9.0f; y = 5.0f; break;
                case 3: x = 3.0f; y = 0.0f; break;
                case 4: x = 11.0f; y = 13.0f; break;
                case 5: x = 3.0f; y = 15.0f; break;
                case 6: x = 81.0f; y = 35.0f; disableElevShift = true; break; // disabled elev shift
                case 7: x = 136.0f; y = 136.0f; disableElevShift = true; break; // disabled elev shift
                case 8: x = 8.0f; y = 8.0f; break;
            }

            // Elevators 6 and 7 skip the shift. Elevator 6 centres at (17500, 0, 40500).
            if (disableElevShift)
            {
                el.centerPos = new Vector3(y * scale,
                                         0.0f,
                                         x * scale);
            }
            else
            {
                // Elevator 1: ((6 − 0.072) × 500, 0, (9 − 0.072) × 500) = (2964, 0, 4464), so the
                // shift is −36 world units on both axes.
                el.centerPos = new Vector3((y + elevatorShift) * scale,
                                         0.0f,
                                         (x + elevatorShift) * scale);
            }

            // The square footprint is elevatorSize × scale = 10 units across, ±5 from the centre,
            // at height 0.
            el.minPos = new Vector3(el.centerPos.x - elevatorSize * scale / 2.0f,
                                    0.0f,
                                    el.centerPos.z - elevatorSize * scale / 2.0f);

            el.maxPos = new Vector3(el.centerPos.x + elevatorSize * scale / 2.0f,
                                    0.0f,
                                    el.centerPos.z + elevatorSize * scale / 2.0f);

            // Elevator 8's surface values are replaced by a 12 × 12 box at height 64997, the level
            // used for the orbital complex.
            if (i == 8)     //  Elevator in orbital complex
            {
                el.minPos = new Vector3(4000.0f, 64997.0f, 3988.0f);
                el.maxPos = new Vector3(4012.0f, 64997.0f, 4000.0f);
                el.centerPos = new Vector3(4006.0f, 64997.0f, 3994.0f);
            }
        }   //  for (int i = 1; i <= 8; i++)
    }   //  CreateElevators

    /// <summary>
    /// Turns the moving vertices of every rotating building part each frame by rewriting line end
    /// points. Only the flagged ends move.
    /// </summary>
    public void RotateBuildings()
    {
        if (rotateBuildings == null)
            return;

        for (int idx = 0; idx < rotateBuildings.Count; idx++)
        {
            RotatingPart rotatingPart = rotateBuildings[idx];

            // Collapsed or collapsing buildings keep their current angle. currentAngle is not
            // advanced for them, so rotation resumes from there if both flags clear.
            if (rotatingPart.building.collapsed || rotatingPart.building.collapsingProcess)
                continue;

            // Speed times 18 gives degrees per second: a file speed of 2 turns 36° each second.
            rotatingPart.currentAngle += (rotatingPart.rotateSpeed * rotation_speed_multiply) * Time.deltaTime;

            for (int i = 0; i < rotatingPart.lines.Count; i++)
            {
                LineRenderer line = rotatingPart.lines[i];

                bool rotate_first = rotatingPart.rotate_first[i];
                bool rotate_second = rotatingPart.rotate_second[i];

                if (rotate_first == true)
                {
                    // The vertex turns about the z axis around rotateCenter in raw file units,
                    // then is scaled into line space. Raw (10, 0, 0) about the origin at 90°
                    // becomes (0, 10, 0), written as (0, 0.1, 0).
                    Vector3 v1 = rotatingPart.firstVertex[i] - rotatingPart.rotateCenter;
                    v1 = Quaternion.AngleAxis(rotatingPart.currentAngle, Vector3.forward) * v1;
                    v1 += rotatingPart.rotateCenter;
                    line.SetPosition(0, v1 * building_scale);
                }
                if (rotate_second == true)
                {
                    Vector3 v2 = rotatingPart.secondVertex[i] - rotatingPart.rotateCenter;
                    v2 = Quaternion.AngleAxis(rotatingPart.currentAngle, Vector3.forward) * v2;
                    v2 += rotatingPart.rotateCenter;
                    line.SetPosition(1, v2 * building_scale);
                }
            }   //  for (int i = 0; i < rotatingPart.lines.Count; i++)
        }   //  for (int idx = 0; idx < rotateBuildings.Count; idx++)
    }   //  RotateBuildings()

    /// <summary>
    /// Keeps three kinds of registered objects visible from afar by moving them onto a shell close
    /// to the viewpoint along their true direction, or restores them. Streets do this above height
    /// 300, the orbital complex always, and items when far away on the surface.
    /// </summary>
    public void UpdateDistantObjects()
    {
        for (int i = 0; i < distantObjects.Count; i++)
        {
            DistantObject d_o = distantObjects[i];

            // Distance is taken from the recorded position, not the current one, so moving an
            // object onto the shell does not affect the next frame's test.
            float distance = Vector3.Distance(d_o.originalPosition, transform.position);

            if (d_o.isStreet == true)
            {
                // Above 300 units the street is drawn 10 units away with its scale times 10 over
                // distance, so it looks the same size it would at its true place. x and z are held
                // at 0.01 or more; y is not clamped.
                if (transform.position.y > 300.0f)
                {
                    Vector3 pos_norm = d_o.originalPosition - transform.position;
                    pos_norm.Normalize();
                    pos_norm = pos_norm * 10.0f;

                    d_o.gameObject.transform.position = transform.position + pos_norm;

                    // A street 7505 long and 5 wide, 5000 units away, gets z 15.01, and x 0.01,
                    // which sits exactly at the lower clamp.
                    Vector3 newScale = d_o.originalScale * 10.0f;
                    newScale = newScale / distance;

                    if (newScale.x < 0.01f)
                        newScale.x = 0.01f;
                    if (newScale.z < 0.01f)
                        newScale.z = 0.01f;

                    d_o.gameObject.transform.localScale = newScale;
                }
                else
                {
                    d_o.gameObject.transform.position = d_o.originalPosition;
                    d_o.gameObject.transform.localScale = d_o.originalScale;
                }
            }
            else if (d_o.isOrbitalComplex == true)
            {
                // The orbital complex is always drawn 30 units away and scaled by 30 over
                // distance, with each axis held at 0.003 or more.
                Vector3 pos_norm = d_o.originalPosition - transform.position;
                pos_norm.Normalize();
                pos_norm = pos_norm * 30.0f;

                d_o.gameObject.transform.position = transform.position + pos_norm;

                Vector3 newScale = d_o.originalScale * 30.0f;
                newScale = newScale / distance;

                if (newScale.x < 0.003f)
                    newScale.x = 0.003f;
                if (newScale.y < 0.003f)
                    newScale.y = 0.003f;
                if (newScale.z < 0.003f)
                    newScale.z = 0.003f;

                d_o.gameObject.transform.localScale = newScale;
            }
            else
            {
                // Items switch to the shell once beyond 100 plus 20 × (itemSize − 1.6). itemSize
                // 1.6 gives 100; itemSize 26.67 gives about 601.
                float max_dist = 100.0f + 20.0f * (d_o.itemSize - 1.6f);

                if (distance > max_dist && keyboardControlScript.underground == false)
                {
                    Vector3 pos_norm = d_o.originalPosition - transform.position;
                    pos_norm.Normalize();
                    // The shell distance grows with item size in the same way: 30 plus 501.3 gives
                    // 531.3 units for itemSize 26.67. The scale is a fixed 0.1 of the original,
                    // independent of distance.
                    pos_norm = pos_norm * (fixedScaleItemDistance + 20.0f * (d_o.itemSize - 1.6f));

                    d_o.gameObject.transform.position = transform.position + pos_norm;
                    Vector3 newScale2 = d_o.originalScale * fixedScaleItem;
                    d_o.gameObject.transform.localScale = newScale2;
                }
                else
                {
                    // Close items and any item while underground go back to their true place and
                    // size.
                    d_o.gameObject.transform.position = d_o.originalPosition;
                    d_o.gameObject.transform.localScale = d_o.originalScale;
                }
            }
        }   //  for (int i=0;i<distantObjects.Count;i++)
    }   //  UpdateDistantObjects()

    public void UpdateBuildingsVisibility()
    {
        // Underground, the whole pass is skipped, so each building keeps its active state and
        // alpha from the last surface frame.
        if (keyboardControlScript.underground == true)
            return;

        for (int i=0;i<buildings.Count;i++)
        {
            Building b = buildings[i];

            float newA = 1.0f;
            float dist = Vector3.Distance(b.realCenter, transform.position);

            // Alpha is 1 up to 450 units, falls linearly over the next 200 and is 0 past 650. At
            // 550 it is (650 − 550) / 200 = 0.5.
            if (dist <= buildingVisibilityDistance)
                newA = 1.0f;
            else if (dist > buildingVisibilityDistance + buildingFadeDistance)
                newA = 0.0f;
            else
                newA = (buildingVisibilityDistance + buildingFadeDistance - dist) / buildingFadeDistance;

            // At alpha 0 the whole root is deactivated, black edges included. Otherwise it is
            // reactivated and only the building's own white material changes alpha, since black
            // edges share one material.
            if (newA == 0.0f)
            {
                b.gameObject.SetActive(false);
            }
            else
            {
                b.gameObject.SetActive(true);

                if (b.whiteLinesMaterial != null)
                {
                    Color c = b.whiteLinesMaterial.color;
                    c.a = newA;
                    b.whiteLinesMaterial.color = c;
                }
            }
        }   //  for (int i=0;i<buildings.Count;i++)
    }   //  UpdateBuildingsVisibility()

    private static string kTAG = "CreateStreetsTag";
    private Logger myLogger;

    // Material
    private Material itemsMaterial;
    private Material buildingWhiteMaterial;
    private Material buildingBlackMaterial;
    private Material streetsMaterial;
    /// <summary>
    /// street_width is in grid cells, so 0.01 × scale 500 makes streets 5 world units wide;
    /// street_height is applied unscaled.
    /// </summary>
    private float street_width = 0.01f;
    private float street_height = 0.05f;

    // Rotating buildings
    List<RotatingPart> rotateBuildings;

    // Scale for items
    private float item_scale = 0.2f;

    // Scale for buildings
    private float building_scale = 0.01f;

    /// <summary>
    /// Roots sit at cell × scale plus this shift, so cell (0, 0) is at x and z −327.6. The −1
    /// cancels the 1 that CreateBuildings passes as y. Building vertices are multiplied by
    /// building_scale 0.01 and item vertices by item_scale 0.2.
    /// </summary>
    private float buildings_shift_x = -327.6f;
    private float buildings_shift_y = -1.0f;
    private float buildings_shift_z = -327.6f;

    /// <summary>
    /// Converts a building file's rotation speed into degrees per second in RotateBuildings.
    /// </summary>
    private float rotation_speed_multiply = 18.0f;

    // Rooms
    private float roomScale = 3;
    /// <summary>
    /// One room unit is roomScale 3 world units. A door outline is ±doorWidth × doorScale = ±0.66
    /// wide and doorHeight × doorScale = 2.4 tall.
    /// </summary>
    private float doorScale = 0.6f;
    private float doorWidth = 1.1f;
    private float doorHeight = 4.0f;

    /// <summary>
    /// Heights above ground and above room floors, used for the ground start position and for door
    /// centerPos.
    /// </summary>
    public static float playerUpGround = 1.0f;
    public static float playerUpUnderground = 1.0f;

    /// <summary>
    /// World units per grid cell, used by streets, buildings, room-0 items and elevators.
    /// elevatorSize and elevatorShift read it once when the component is constructed, so a later
    /// change does not reach them.
    /// </summary>
    public static float scale = 500.0f;
    public static Item orbitalItem = null;
    public static float altitudeScale = 1.0f;

    /// <summary>
    /// Filled by Start and shared statically. items keeps ObjectsStates.txt order and rooms keeps
    /// Rooms.txt order, so every numeric index into them depends on those files: item and door room
    /// numbers, key door indices and elevator rooms.
    /// </summary>
    public static List<Item> items;
    public static List<Building> buildings;
    public static List<Room> rooms;
    public static List<Elevator> elevators;
    public static List<Item> pickedUpItems;
    public static List<DistantObject> distantObjects;
    public static List<GameObject> streets;

    /// <summary>
    /// bulletItem is the item whose fileName is Object_0F.txt, drawn from Object_0E.txt because of
    /// the swap in CreateItem; UFOItem is the reverse. Both start hidden.
    /// </summary>
    public static Item bulletItem;
    public static Item UFOItem;

    private GameObject canvasCam;
    public KeyboardControl keyboardControlScript;
    public GamePlay gamePlayScript;
    public Item passItem;
    public Item interstellarItem;

    public Room room0906;

    // Items positioning
    private float itemPosScaleX = 0.0047f;
    private float itemPosScaleY = 0.0047f;
    /// <summary>
    /// Used only for far surface items: their scale factor on the shell and the base shell distance
    /// before the size term is added.
    /// </summary>
    public float fixedScaleItem = 0.1f;
    public float fixedScaleItemDistance = 30.0f;

    /// <summary>
    /// 10 and −36 world units written in grid cells, so multiplying by scale in CreateElevators
    /// gives back a 10-unit footprint and a 36-unit shift.
    /// </summary>
    private float elevatorSize = 10.0f / scale;
    private float elevatorShift = -36.0f / scale;

    // Start
    public bool start_from_planet;
    /// <summary>
    /// Marker placed one unit below the viewpoint at the orbit start and hidden at the ground
    /// start.
    /// </summary>
    private GameObject targ;

    // Game parts
    [HideInInspector]
    public GameObject orbitalComplex;
    /// <summary>
    /// Both are set by PlaceItems from the Object_3F and Object_0A items and stay null if those
    /// records are absent.
    /// </summary>
    [HideInInspector]
    public GameObject prestinium;

    // Sound system
    public BensonAudioGenerator bensonAudio;

    // Visible area for buildings
    public float buildingVisibilityDistance = 450.0f;
    public float buildingVisibilityHeight = 250.0f;
    /// <summary>
    /// Buildings are opaque up to buildingVisibilityDistance from the viewpoint, fade linearly over
    /// the next buildingFadeDistance and are deactivated beyond that.
    /// </summary>
    public float buildingFadeDistance = 200.0f;

} // class
