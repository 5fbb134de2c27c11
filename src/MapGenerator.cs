using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using Common.Managers;
using System.Linq;

/******************************
 * Main
 * 
 * This is the master script that generates a generic level from premade assets
 * 1) Takes one premade path that can be modified by the
 * designer with all its special effects
 * 2) the generator will only add blocks and mountain assets 
 * behind the path on the allowed side. This will save time
 * and make it a lot easier to populate the world with trees and mountains
 * 
 *****************************/
public class MapGenerator : MonoBehaviour
{
	int m_PredefinedIndex;
	public string m_LevelName;
	int m_StartingIndex;
    int m_RandomIndex;
    int m_DeleteIndex;
    int m_LastPathCountAdd;
    int m_PathCount = 20;
    public PathDrawing m_MainPath;
    public GenerationItemsAnalogSO m_Analogs;
    public Dictionary<string, List<int>> m_ActivePoints = new Dictionary<string, List<int>>();
    public Dictionary<string, BaseDrawing> m_AvailableElements = new Dictionary<string, BaseDrawing>();
    public List<MeshDrawing> m_Meshes = new List<MeshDrawing>();

    public string m_KingdomName;
    public GenerationItemsSO m_Kingdom;

    public int m_DifficultyLevel;
    public LineDirections m_LastDirection = LineDirections.STRAIGHT;
    public LineDirections m_CurrentDirection = LineDirections.STRAIGHT;
    public List<LineHolder> m_HillBackgrounds, m_DesertBackgrounds, m_ForestBackgrounds, m_CloudBackgrounds;
    Dictionary<string, List<LineHolder>> m_Backgrounds = new Dictionary<string, List<LineHolder>>();


    public void Awake()
    {
        // Keys here must match the kingdom names read from saved data, because
        // m_Backgrounds[m_KingdomName] throws for any other name.
        m_Backgrounds.Add("Hill", m_HillBackgrounds );
        m_Backgrounds.Add("Desert", m_DesertBackgrounds );
        m_Backgrounds.Add("Forest", m_ForestBackgrounds );
        m_Backgrounds.Add("Cloud", m_CloudBackgrounds );
        
        // Both empty and null are checked; only then does the saved level name replace the kingdom
        // name, otherwise the inspector value is kept and must be a key of m_Backgrounds.
        if(StaticComponents.m_LevelName!= string.Empty  && StaticComponents.m_LevelName != null)
        {
            m_KingdomName = GetLevelType(StaticComponents.m_LevelName);
            Debug.Log(m_KingdomName);
        }
        List<LineHolder> temp = new List<LineHolder>();
        // fill a temp list with all the possible platforms
        for(int i= 0; i < m_Kingdom.m_Levels.Length; i++)
        {
            for(int k= 0; k < m_Kingdom.m_Levels[i].m_LevelPlatforms.Length; k++)
            {
                temp.Add( m_Kingdom.m_Levels[i].m_LevelPlatforms[k] );
            }
        }
        // also add the backgrounds which are also premade platforms
        for(int i= 0; i < m_Backgrounds[m_KingdomName].Count; i++)
        {
            temp.Add( m_Backgrounds[m_KingdomName][i] );
        }
        
        //iterate through all the platforms from all the kingdoms
        for(int i= 0; i < temp.Count; i++)
        {
            for(int k = 0; k < temp[i].m_PartObjects.Count; k++)
            {
                string name = string.Empty;
                // different platform elements have different types
                // in this foreach new instances of those platform elements are instantiated if there do not exists any already
                // the structure that stores those elements is just a dictionary of a BaseDrawing type and a string

                // create path:
                if( temp[i].m_PartObjects[k] as PathDrawing )
                {
                    name = "PATH";
                    if(!m_AvailableElements.ContainsKey(name))
                    {
                        BaseDrawing p = AddGenerationPart(temp[i].m_PartTypes[k], name);
                        m_AvailableElements.Add(name, p);
                        m_MainPath = (PathDrawing)p;
                    }
                }
                // create object that lies on the path
                if( temp[i].m_PartObjects[k] as ObjectDrawing )
                {
                    // Objects are keyed by the name of their kingdom analog rather than the prefab
                    // placed in the platform, so AddObjects must look them up the same way.
                    GameObject source =  m_Analogs.GetAnalog( ((ObjectDrawing)temp[i].m_PartObjects[k]).m_SourceObject, m_KingdomName);
                    name = source.name;
                    if(!m_AvailableElements.ContainsKey(name))
                    {
                        BaseDrawing p = AddGenerationPart(temp[i].m_PartTypes[k], name, source);
                        m_AvailableElements.Add(name, p);
                    }
                }
            }
        }
        // set main path on all meshes for later mesh creation
        for(int i = 0; i < m_Meshes.Count; i++)
        {
            m_Meshes[i].SetPath(m_MainPath);
        }

        // create the state of the map that was accessed before if the map is created from the global map
        if(StaticComponents.m_LevelName!= string.Empty  && StaticComponents.m_LevelName != null)
        {
            // A sequence of length one means the save held only the kingdom name, so the designer
            // sequence is kept.
            if(GetSequence(StaticComponents.m_LevelName).Length != 1)
                m_Kingdom.m_Levels[m_DifficultyLevel].m_PredefinedLevelSequence = GetSequence(StaticComponents.m_LevelName);
        }
        // add map platforms to either random level or from predefined save sequence
        for(int i= 0; i < m_Kingdom.m_Levels[m_DifficultyLevel].m_PredefinedLevelSequence.Length - 1; i ++)
        {
            if(m_PredefinedIndex < m_Kingdom.m_Levels[m_DifficultyLevel].m_PredefinedLevelSequence.Length)
            {
                AddRandomPart(m_Kingdom.m_Levels[m_DifficultyLevel].m_PredefinedLevelSequence[m_PredefinedIndex], m_DifficultyLevel);
                m_PredefinedIndex++;
            }
            else 
            {
                AddRandomPart(-1, m_DifficultyLevel);
            }
        }

        if(StaticComponents.m_LevelName!= string.Empty  && StaticComponents.m_LevelName != null)
        {
            StaticComponents.m_Background.Init(m_KingdomName);
        }
    }
    // helper function to convert a string of numbers to an int array
    public int[] GetSequence(string level = "GeneratedLevel")
    {
        m_LevelName = level; 
        string name = Settings.getGameData(level, "0");
        string[] s = name.Split(' ');
        int[] sequence = new int [s.Length];
        string t = string.Empty;
        for(int i = 1; i < sequence.Length; i++)
        {
            sequence[i-1] = int.Parse(s[i]);
            t += sequence[i] + " ";
        }
        return sequence;
    }
    /// <summary>
    /// Returns the first token of the saved string, which is "Desert" when nothing is saved.
    /// </summary>
    public string GetLevelType(string level = "GeneratedLevel")
    {
        m_LevelName = level; 
        string name = Settings.getGameData(level, "Desert");
        Debug.Log("Type " + name);

        string[] s = name.Split(' ');
        return s[0];
    }
    // helper function to sort out what layer type a certain platform element should be
    private BaseDrawing AddGenerationPart(LineTypes type, string pname, GameObject source = null)
    {
        GameObject part = new GameObject();
        part.name = pname;
        part.transform.parent = gameObject.transform;
        // The enum value indexes LineSysTypes.m_Types, so its order must match that table.
        BaseDrawing p = (BaseDrawing)part.AddComponent( LineSysTypes.m_Types[(int)type] );
        if(p.GetType() == typeof(ObjectDrawing) || p.GetType() == typeof(ObjectDrawingOffset))
        {
            ((ObjectDrawing)p).m_Path = m_MainPath;
            ((ObjectDrawing)p).m_Snap = true;
            ((ObjectDrawing)p).m_SourceObject = source;
            ((ObjectDrawing)p).m_SourceObject.transform.CreatePool ();
        }
        return p;
    }
    /********************************
     * Adding random parts to the map
    //********************************/
    public void AddRandomPart(int index = -1, int level = 0)
    {
        m_RandomIndex = index == -1 ? Random.Range ( 0, m_Kingdom.m_Levels[level].m_LevelPlatforms.Length) : index;
        LineHolder importPath = m_Kingdom.m_Levels[level].m_LevelPlatforms[m_RandomIndex];
        
        // if the random path selected is a turn, then try to find
        // another one that has the same direction or straigth
        // fixes the unnatural change of direction on the map
        if(importPath.m_Direction != LineDirections.STRAIGHT && index == -1)
        {
            Debug.Log( "Search turn" );
            switch(m_CurrentDirection)
            {
            case LineDirections.LEFT:
                // These loops redraw until the condition fails and never end if the level holds no
                // platform of the wanted kind.
                while( importPath.m_Direction == LineDirections.STRAIGHT )
                {
                    m_RandomIndex = Random.Range ( 0, m_Kingdom.m_Levels[level].m_LevelPlatforms.Length);
                    importPath = m_Kingdom.m_Levels[level].m_LevelPlatforms[m_RandomIndex];
                }
                if(importPath.m_Direction == LineDirections.RIGHT)
                {
                    // Stepping the enum relies on the declared order of LineDirections.
                    m_CurrentDirection ++;
                }
                break;
            case LineDirections.RIGHT:
                while( importPath.m_Direction == LineDirections.RIGHT )
                {
                    m_RandomIndex = Random.Range (0, m_Kingdom.m_Levels[level].m_LevelPlatforms.Length);
                    importPath = m_Kingdom.m_Levels[level].m_LevelPlatforms[m_RandomIndex];
                }
                // if the found path is now straight then change direction later on
                if(importPath.m_Direction == LineDirections.STRAIGHT)
                {
                    m_CurrentDirection --;
                }
                break;
            case LineDirections.STRAIGHT:
                if(m_LastDirection != LineDirections.STRAIGHT)
                {
                    while( importPath.m_Direction != m_LastDirection )
                    {
                        m_RandomIndex = Random.Range (0, m_Kingdom.m_Levels[level].m_LevelPlatforms.Length);
                        importPath = m_Kingdom.m_Levels[level].m_LevelPlatforms[m_RandomIndex];
                    }
                }
                m_CurrentDirection = importPath.m_Direction;
                break;
            default:
                break;
            }
        }
        // if we start on a straight line, save that direction as the last one
        if(m_LastDirection == LineDirections.STRAIGHT)
            m_LastDirection = m_CurrentDirection;

        //dangerous!
        m_StartingIndex = m_MainPath.m_Points.Count > 0? m_MainPath.m_Points.Count - 1: 0;

        // add elements 
        foreach (string key in m_AvailableElements.Keys )
        {
            if(!m_ActivePoints.ContainsKey ( key ))
            {
                // this structure takes care of what index each element got from start to end
                // its usefull when you have to reinitialize everything at a certain point,
                // when saving for example
                m_ActivePoints.Add( key, new List<int>() );
            }  
            m_ActivePoints[key].Add( 0 );
        }
        // loop through platform elements:
        for(int i = 0; i < importPath.m_PartObjects.Count; i++)
        {
            string name = string.Empty;
            if( importPath.m_PartObjects[i] as PathDrawing )
            {
                name = "PATH";
            }
            if( importPath.m_PartObjects[i] as ObjectDrawing )
            {
                name = m_Analogs.GetAnalog( ((ObjectDrawing)importPath.m_PartObjects[i]).m_SourceObject, m_KingdomName).name;
            }
            LineTypes type = importPath.m_PartTypes[i];                 //here the type of an element is accessed
            System.Type sys = LineSysTypes.m_Types[(int)type];          // and here it is converted to a real type for a length zero check
            // set the starting index for later use and modification
            m_ActivePoints[name][ m_ActivePoints[name].Count - 1 ]= importPath.m_PartObjects[i].m_Points.Count;
            // add all the points to the meshes
            /*
                Mesh creation depends on all possible points on the path, vertex
                information is gained from those points. For dynamixel reinitialization
                offsets were added to were exactly two points are used at a time.
            */

            if(sys == typeof( PathDrawing ))
            {
                AddPath((PathDrawing)importPath.m_PartObjects[i]);
            }
            if(sys == typeof( ObjectDrawing ))
            {
                AddObjects((ObjectDrawing)importPath.m_PartObjects[i]);
            }
            if(sys == typeof( ObjectDrawingOffset ))
            {
                AddOffsetObjects((ObjectDrawingOffset)importPath.m_PartObjects[i]);
            }
        }
        // when all first platforms points were added to the mesh, create the resulting mesh
        for(int i = 0; i < m_Meshes.Count; i++)
        {
            // With m_PathCount fixed at 20 this always rebuilds from the first path point.
            m_Meshes[i].CreateMeshFromPath( m_PathCount - 20 );
        }
        // after adding a platform add a suitable background for it
        LineHolder lh = FindBackgroundForPlatform ( importPath );
        if(lh == null)
            return;
        // Starts at 1 because part 0 is the background's path, used only for matching in
        // FindBackgroundForPlatform.
        for(int i = 1; i < lh.m_PartObjects.Count; i++)
        {
            string n = m_Analogs.GetAnalog( ((ObjectDrawing)lh.m_PartObjects[i]).m_SourceObject, m_KingdomName).name;
            LineTypes type = lh.m_PartTypes[i];                 //here the type of an element is accessed
            System.Type sys = LineSysTypes.m_Types[(int)type];          // and here it is converted to a real type for a length zero check
            // set the starting index for later use and modification
            m_ActivePoints[n][ m_ActivePoints[n].Count - 1 ]= lh.m_PartObjects[i].m_Points.Count;
            if(sys == typeof( ObjectDrawing ))
            {
                AddObjects((ObjectDrawing)lh.m_PartObjects[i]);
            }
            if(sys == typeof( ObjectDrawingOffset ))
            {
                AddOffsetObjects((ObjectDrawingOffset)lh.m_PartObjects[i]);
            }
        }
    }
    // method to find a background based on its first layer
    // this means basically finding the mountain texture that fits best
    private LineHolder FindBackgroundForPlatform (LineHolder platform)
    {
        List<LineHolder> temp = new List<LineHolder>();
        List<Vector3> mainPlatform = TransformListToVectorList ( platform.m_PartObjects[0].m_Points );
        for(int i = 0; i < m_Backgrounds[m_KingdomName].Count; i++)
        {
            List<Vector3> secondPlatform = TransformListToVectorList ( m_Backgrounds[m_KingdomName][i].m_PartObjects[0].m_Points );
            if( mainPlatform.SequenceEqual( secondPlatform ) )
            {
                temp.Add( m_Backgrounds[m_KingdomName][i] );
            }
        }
        if(temp.Count == 0)
            return null;
        int index = Random.Range ( 0, temp.Count );
        return temp[ index ];
    }
    private List<Vector3> TransformListToVectorList(List<Transform> trans)
    {
        List<Vector3> pos = new List<Vector3>(trans.Count);
        for(int i = 0; i < trans.Count; i++)
        {
            pos.Add(trans[i].position);
        }
        return pos;
    }
    // methods to add points after each other
    private void AddPath(PathDrawing p)
    {
        // start with zero when there are no points
        int tempStart = 0;
        Quaternion angle = Quaternion.identity;
        // else start at the second last one and ignore the first one
        // we need to store the angle until the point created is on top of the point its replacing and the angle can be averaged
        if(m_MainPath.m_Points.Count > 0)
        { 
            // The new platform's first point replaces the current end point, so it is skipped and
            // the rest are placed relative to that end.
            tempStart = m_MainPath.m_Points.Count - 1;
            // Reads the point before the end, so the path needs two points here; only the yaw is
            // kept.
            angle = m_MainPath.m_Points[ tempStart - 1 ].rotation;
            angle.eulerAngles = new Vector3( 0f, angle.eulerAngles.y, 0f );
        }
        // store the amount of points being added
        m_LastPathCountAdd = p.m_Points.Count;
        // start depending on the start index
        for(int i = tempStart == 0? 0: 1; i < p.m_Points.Count; i++)
        {
            // add a point and set its position
            GameObject go = m_MainPath.AddPoint();
            go.transform.position = p.m_Points[i].position + gameObject.transform.position;
        }
        // helper function for dynamixel reinitialization
        // if the index is larger than one, that means there were points added after the first one, therefore rotate the rest accordingly
        if(m_MainPath.m_Points.Count > 0 && tempStart > 0)
        {
            // Points are added in platform-local coordinates and then moved to the end point and
            // turned by its yaw. For an end at (10,0,0) facing 90°, a local (0,0,5) lands at
            // (15,0,0).
            for(int j = tempStart + 1; j < m_MainPath.m_Points.Count; j++)
            {
                m_MainPath.m_Points[j].position += m_MainPath.m_Points[ tempStart ].position;
                RotateAroundPoint ( m_MainPath.m_Points[j], m_MainPath.m_Points[ tempStart ], angle );
            }
        }
        m_MainPath.LookForward();
    }
    private void AddObjects(ObjectDrawing o)
    {
        
        string name = m_Analogs.GetAnalog( o.m_SourceObject, m_KingdomName).name;
        
        ObjectDrawing p = (ObjectDrawing)m_AvailableElements[name];
        // rotate all the positions with the path end rotation
        Quaternion angle = Quaternion.identity;
        Transform last = m_MainPath.m_Points[m_StartingIndex];
        angle.eulerAngles = new Vector3( 0f, last.eulerAngles.y, 0f );

        for(int i = 0; i < o.m_Points.Count; i++)
        {
            GameObject go = p.AddPoint();
            go.transform.position = o.m_Points[i].position + last.position;
            go.transform.position = RotateAroundPoint ( go.transform.position, last.position, angle );
            // Copies the public fields of every GenerationObject on the template point onto the
            // spawned object's first child; the child must carry the same component type.
            if(Application.isPlaying)
            {
                // find the components of the generation points and assign them to the instantiated objects
                Component[] components = o.m_Points[i].GetComponents<GenerationObject>();
                for(int k= 0; k < components.Length; k++)
                {
                    System.Type t = components[k].GetType();
                    FieldInfo[] info = t.GetFields();
                    foreach(FieldInfo f in info)
                    {
                        object value = ParameterHelper.GetField(components[k], f.Name);
                        ParameterHelper.SetField(go.transform.GetChild(0).GetComponent(t), f.Name, value);
                    }
                }
            }
        }
        // Here its all about reinitialization based on the three index types, it should only reinitialize the last points that were added
        p.Snap(m_MainPath.m_Points.Count - m_LastPathCountAdd, p.m_Points.Count - o.m_Points.Count);
    }
    private void AddOffsetObjects(ObjectDrawingOffset o)
    {
        ObjectDrawingOffset p = (ObjectDrawingOffset)m_AvailableElements[m_Analogs.GetAnalog( o.m_SourceObject, m_KingdomName).name];
        // rotate all the positions with the path end rotation
        Quaternion angle = Quaternion.identity;
        Transform last = m_MainPath.m_Points[m_StartingIndex];
        angle.eulerAngles = new Vector3( 0f, last.eulerAngles.y, 0f );

        for(int i = 0; i < o.m_Points.Count; i++)
        {
            GameObject go = p.AddPoint();
            go.transform.position = o.m_Points[i].position + last.position;
            go.transform.position = RotateAroundPoint ( go.transform.position, last.position, angle );
            go.transform.eulerAngles = angle.eulerAngles + o.m_Points[i].eulerAngles;
            go.transform.localScale = o.m_Points[i].localScale;
        }
        p.Snap(m_MainPath.m_Points.Count - m_LastPathCountAdd, p.m_Points.Count - o.m_Points.Count);
    }
    // rotates a given point around a pivot
    Vector3 RotateAroundPoint(Vector3 point,Vector3 pivot,Quaternion angle)
    {
        Vector3 dir =  point- pivot;
        return angle * dir + pivot;
    }
    // same method but using transforms as data container
    void RotateAroundPoint(Transform point, Transform pivot, Quaternion angle) 
    {
        Vector3 dir = point.position - pivot.position;
        point.position = angle * dir + pivot.position;
    }
}
