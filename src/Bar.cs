using UnityEngine;

/// <summary>
/// A stat bar: its value pcur, kept within 0..pmax, shown as its x scale.
/// </summary>
public class Bar:MonoBehaviour {
    public int pcur;
    public int pmax;

    public void SetMax( int m ) {
        pmax = m;
    }

    public void SetCurrent( int c ) {
        pcur = c;
        if ( pcur > pmax ) pcur = pmax;
        if ( pcur < 0 ) pcur = 0;

        transform.localScale = new Vector3( (float)pcur / pmax, 1f, 1f );
    }
}
