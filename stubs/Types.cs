// Stand-in for the Unity engine: the values, components and services that the game's scripts call.
// A rotation keeps its Euler angles; the input axes are set by the host; PlayerPrefs keeps its
// values in a file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2( float x, float y ) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3( float x, float y, float z ) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3( 0f, 0f, 0f ); } }
        public static Vector3 up { get { return new Vector3( 0f, 1f, 0f ); } }
        public static Vector3 down { get { return new Vector3( 0f, -1f, 0f ); } }

        public float sqrMagnitude {
            get { return x * x + y * y + z * z; }
        }

        public static float Distance( Vector3 a, Vector3 b ) {
            return (float)Math.Sqrt( ( a - b ).sqrMagnitude );
        }

        public static Vector3 operator +( Vector3 a, Vector3 b ) {
            return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
        }

        public static Vector3 operator -( Vector3 a, Vector3 b ) {
            return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
        }

        public static Vector3 operator *( Vector3 a, float f ) {
            return new Vector3( a.x * f, a.y * f, a.z * f );
        }

        public static Vector3 operator /( Vector3 a, float f ) {
            return new Vector3( a.x / f, a.y / f, a.z / f );
        }

        public override string ToString() {
            return string.Format( "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z );
        }
    }

    public struct Quaternion {
        Vector3 euler;

        public Vector3 eulerAngles {
            get { return euler; }
        }

        // Angles are kept within 0..360, as eulerAngles gives them.
        public static Quaternion Euler( float x, float y, float z ) {
            Quaternion q;
            q.euler = new Vector3( Wrap( x ), Wrap( y ), Wrap( z ) );
            return q;
        }

        static float Wrap( float a ) {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }

        // Turns v about z, then x, then y.
        public static Vector3 operator *( Quaternion q, Vector3 v ) {
            Turn( ref v.x, ref v.y, q.euler.z );
            Turn( ref v.y, ref v.z, q.euler.x );
            Turn( ref v.z, ref v.x, q.euler.y );
            return v;
        }

        static void Turn( ref float a, ref float b, float degrees ) {
            double r = degrees * Math.PI / 180, c = Math.Cos( r ), s = Math.Sin( r );
            float na = (float)( a * c - b * s );
            b = (float)( a * s + b * c );
            a = na;
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color( float r, float g, float b, float a ) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color( 1f, 0f, 0f, 1f ); } }
    }

    public static class Mathf {
        public static float Abs( float f ) {
            return Math.Abs( f );
        }
    }

    public static class Time {
        public static float deltaTime;
    }

    public static class Random {
        static System.Random r = new System.Random();

        public static int Range( int min, int max ) {
            return r.Next( min, max );
        }

        public static float Range( float min, float max ) {
            // Never returns max, whereas Unity's float Range can return it.
            return min + (float)r.NextDouble() * ( max - min );
        }
    }

    public static class Debug {
        public static void Log( object message ) {
            Console.WriteLine( message );
        }
    }

    public static class Input {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis( string name ) {
            float v;
            // Unity smooths keyboard axes and throws for an axis name it does not know; here the
            // value set by the host comes back at once, and 0 for a name never set.
            axes.TryGetValue( name, out v );
            return v;
        }
    }

    // Each value is written to the file at once, so it lasts from one start to the next.
    public static class PlayerPrefs {
        public static string path = "PlayerPrefs.txt";

        public static int GetInt( string key, int defaultValue = 0 ) {
            foreach ( string line in Lines() ) {
                if ( line.StartsWith( key + "=" ) ) return int.Parse( line.Substring( key.Length + 1 ) );
            }
            return defaultValue;
        }

        public static void SetInt( string key, int value ) {
            List<string> lines = Lines().FindAll( l => !l.StartsWith( key + "=" ) );
            lines.Add( key + "=" + value );
            File.WriteAllLines( path, lines );
        }

        static List<string> Lines() {
            return File.Exists( path ) ? new List<string>( File.ReadAllLines( path ) ) : new List<string>();
        }
    }

    public class Rigidbody:Component {
        public Vector3 velocity;
        public bool useGravity;
    }

    // Keeps the clip that it was told to play.
    public class Animation:Component {
        public string playing;

        public void CrossFade( string clip ) {
            playing = clip;
        }
    }

    // Counts its plays; the host reads and clears the count.
    public class AudioSource:Component {
        public int played;

        public void Play() {
            played++;
        }
    }

    public class GUITexture:Component {
        public Color color;
    }
}
