// Stand-in for the Unity engine: the object model that the game's scripts call, and the small frame
// loop that runs them (Awake, Start, Update, LateUpdate, trigger enter and exit). Not the engine:
// a child follows its parent's position only, not its rotation or scale, and there is no physics.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name;
        internal bool gone;

        static bool Dead( Object o ) {
            return ReferenceEquals( o, null ) || o.gone || ( o is Component c && c.gameObject.gone );
        }

        // A destroyed object compares equal to null, as the scripts' null checks expect.
        public static bool operator ==( Object a, Object b ) {
            return Dead( a ) || Dead( b ) ? Dead( a ) && Dead( b ) : ReferenceEquals( a, b );
        }

        public static bool operator !=( Object a, Object b ) {
            return !( a == b );
        }

        public override bool Equals( object o ) {
            return base.Equals( o );
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        // Copies the object and its components' field values into a new object of the scene.
        static GameObject Clone( Object original ) {
            GameObject src = (GameObject)original;
            GameObject go = new GameObject( src.name + "(Clone)" );
            go.tag = src.tag;
            // Unlike Unity's Instantiate, children are not copied, and fields that point at the
            // original's own objects still point there in the copy.
            go.active = src.active;
            go.components.Clear();
            foreach ( Component c in src.components ) {
                Component copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                if ( copy is MonoBehaviour m ) {
                    m.awake = m.started = false;
                }
                if ( copy is Transform t ) {
                    go.transform = t;
                }
                go.components.Add( copy );
            }
            return go;
        }

        public static Object Instantiate( Object original ) {
            GameObject go = Clone( original );
            Engine.Each( go, Engine.Wake );
            return go;
        }

        public static Object Instantiate( Object original, Vector3 position, Quaternion rotation ) {
            GameObject go = Clone( original );
            go.transform.position = position;
            go.transform.rotation = rotation;
            Engine.Each( go, Engine.Wake );
            return go;
        }

        // The object leaves the scene with its children.
        public static void Destroy( Object o ) {
            // Unity destroys after the current Update loop; here the object leaves at once, and
            // only a GameObject may be passed, where Unity also destroys a single component.
            GameObject go = (GameObject)o;
            go.gone = true;
            Engine.objects.Remove( go );
            foreach ( GameObject child in Engine.objects.ToArray() ) {
                if ( ReferenceEquals( child.transform.parent, go.transform ) ) {
                    Destroy( child );
                }
            }
        }
    }

    public class GameObject:Object {
        public string tag = "Untagged";
        public Transform transform;

        internal bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject( string name ) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add( this );
        }

        /// <summary>
        /// Unlike Unity, which runs Awake inside AddComponent on an active object, a script added
        /// here first wakes at Engine.Load or at the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.gameObject = this;
            components.Add( c );
            return c;
        }

        public T GetComponent<T>() where T : class {
            foreach ( Component c in components ) {
                if ( c is T t ) return t;
            }
            return null;
        }

        public void SetActive( bool b ) {
            active = b;
        }

        public bool activeSelf {
            get { return active; }
        }

        internal bool activeInHierarchy {
            get { return active && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
        }

        public static GameObject Find( string name ) {
            return Engine.objects.Find( g => g.name == name && g.activeInHierarchy );
        }

        public static GameObject[] FindGameObjectsWithTag( string tag ) {
            // Inactive objects are returned too, unlike Unity, which returns only active ones and
            // throws for a tag that is not defined.
            return Engine.objects.FindAll( g => g.tag == tag ).ToArray();
        }
    }

    public class Component:Object {
        public GameObject gameObject;

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag( string tag ) {
            return gameObject.tag == tag;
        }
    }

    public class MonoBehaviour:Component {
        internal bool awake;
        internal bool started;
    }

    public class Transform:Component {
        Vector3 local;
        Transform par;

        public Quaternion rotation;
        public Vector3 localScale = new Vector3( 1f, 1f, 1f );

        public Vector3 localPosition {
            get { return local; }
            set { local = value; }
        }

        public Vector3 position {
            get { return par == null ? local : par.position + local; }
            set { local = par == null ? value : value - par.position; }
        }

        // Setting the parent keeps the world position.
        public Transform parent {
            get { return par; }
            set {
                Vector3 p = position;
                par = value;
                position = p;
            }
        }

        public Vector3 forward {
            get { return rotation * new Vector3( 0f, 0f, 1f ); }
        }

        // Moves in the object's own space.
        public void Translate( Vector3 v ) {
            position = position + rotation * v;
        }

        public void Translate( float x, float y, float z ) {
            Translate( new Vector3( x, y, z ) );
        }

        public void Rotate( Vector3 e ) {
            Vector3 r = rotation.eulerAngles;
            rotation = Quaternion.Euler( r.x + e.x, r.y + e.y, r.z + e.z );
        }

        public void LookAt( Transform t ) {
            LookAt( t.position );
        }

        public void LookAt( Vector3 p ) {
            Vector3 d = p - position;
            double flat = Math.Sqrt( d.x * d.x + d.z * d.z );
            rotation = Quaternion.Euler( (float)( -Math.Atan2( d.y, flat ) * 180 / Math.PI ), (float)( Math.Atan2( d.x, d.z ) * 180 / Math.PI ), 0f );
        }
    }

    public class Collider:Component {
        public float size;
        public bool isTrigger;
    }

    /// <summary>
    /// The host's part: the scene it builds, and the frames it runs.
    /// </summary>
    public static class Engine {
        public static List<GameObject> objects = new List<GameObject>();

        static HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

        public static void Clear() {
            objects.Clear();
            inside.Clear();
            Input.axes.Clear();
        }

        // Awake on every script of the active objects of the scene that the host built.
        public static void Load() {
            Each( Wake );
        }

        public static void Frame( float dt ) {
            Time.deltaTime = dt;
            Triggers();
            Each( Wake );
            Each( m => {
                if ( !m.started ) {
                    m.started = true;
                    Send( m, "Start" );
                }
            } );
            Each( m => Send( m, "Update" ) );
            Each( m => Send( m, "LateUpdate" ) );
        }

        internal static void Wake( MonoBehaviour m ) {
            if ( !m.awake ) {
                m.awake = true;
                Send( m, "Awake" );
            }
        }

        static void Each( Action<MonoBehaviour> act ) {
            foreach ( GameObject go in objects.ToArray() ) {
                Each( go, act );
            }
        }

        // Scripts of inactive or destroyed objects don't run.
        internal static void Each( GameObject go, Action<MonoBehaviour> act ) {
            foreach ( Component c in go.components.ToArray() ) {
                if ( c is MonoBehaviour m && !go.gone && go.activeInHierarchy ) act( m );
            }
        }

        static void Send( Object target, string message, params object[] args ) {
            MethodInfo mi = target.GetType().GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
            if ( mi != null ) mi.Invoke( target, BindingFlags.DoNotWrapExceptions, null, args, null );
        }

        // A collider within reach of a trigger (their sizes added) enters it; out of reach, it leaves.
        static void Triggers() {
            List<Collider> cols = new List<Collider>();
            foreach ( GameObject go in objects ) {
                Collider c = go.GetComponent<Collider>();
                if ( c != null && go.activeInHierarchy ) cols.Add( c );
            }
            foreach ( Collider t in cols ) {
                if ( !t.isTrigger ) continue;
                foreach ( Collider c in cols ) {
                    if ( c == t ) continue;
                    bool near = Vector3.Distance( t.transform.position, c.transform.position ) <= t.size + c.size;
                    if ( near && inside.Add( ( t, c ) ) ) {
                        // Only the trigger's own scripts get the message; Unity also sends it to
                        // the other collider's object, and needs a Rigidbody on one of the two.
                        Each( t.gameObject, m => Send( m, "OnTriggerEnter", c ) );
                    }
                    else if ( !near && inside.Remove( ( t, c ) ) ) {
                        Each( t.gameObject, m => Send( m, "OnTriggerExit", c ) );
                    }
                }
            }
            inside.RemoveWhere( p => p.Item1 == null || p.Item2 == null );
        }
    }
}
