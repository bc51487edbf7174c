/*
 * Builds a track of decoration prefabs along z under a start point, placing each piece where the
 * previous piece's end cap finished. GenerateRail lays pieces up front in proportion to song
 * length. While the music plays, Update adds more pieces as the locomotion body nears the end,
 * with a look-ahead that grows with its speed. Pieces returned through PoolDisabledDecor are
 * reused by prefab name before new ones are instantiated.
 */
using System.Collections.Generic;
using UnityEngine;

public class RailGenerator : MonoBehaviour {

    public static RailGenerator instance;

    public AudioSource _musicRef;
    public Transform _startPoint;
    public GameObject[] _railDecorations;

    /// <summary>
    /// Distance along z from the start point to the end cap of the last placed piece.
    /// </summary>
    private float railExtent;

    private float extendThreshold = 300f;

    public List<DecorProp> _allSpawnedDecors = new List<DecorProp>();
    public List<DecorProp> _pooledDecors = new List<DecorProp>();

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (_musicRef.isPlaying)
        {
            CheckIfRailNeedsExtending();
        }
    }

    void CheckIfRailNeedsExtending()
    {
        float pos = Locomotion.instance.trans.position.z;
        float velocity = Locomotion.instance._rigidbody.velocity.magnitude * 0.05f;
        // Extends when the track left ahead is shorter than 15 units per unit of speed, for
        // example less than 300 at speed 20. At most one piece is added per frame.
        if ((railExtent - pos) < extendThreshold * velocity)
        {
            ExtendRail();
        }
    }

    public void GenerateRail()
    {
        // Adds one piece per started 10 seconds of clip, so a 185-second clip gives 19 pieces.
        for (int i = 0; i < _musicRef.clip.length; i+=10)
        {
            ExtendRail();
        }
    }

    public void ExtendRail()
    {
        int i = Random.Range(0, _railDecorations.Length);

        GameObject dProp;

        DecorProp dp = FindPooledDecor(_railDecorations[i].name);

        if(dp != null)
        {
            dProp = dp.gameObject;
            dProp.SetActive(true);
        }
        else
        {
            dProp = Instantiate(_railDecorations[i]);
            // Clones are renamed to the prefab name so that FindPooledDecor can match them later.
            dProp.name = _railDecorations[i].name;
            dp = dProp.GetComponent<DecorProp>();
            _allSpawnedDecors.Add(dp);
        }

        dp.RandomizeScale();
        dp.RandomizeMaterial();
        dProp.transform.parent = _startPoint;

        Vector3 v = _startPoint.localPosition;
        v.z = railExtent;
        dProp.transform.localPosition = v;

        // Measured in world space from the end cap, so the randomized scale changes where the next
        // piece starts.
        railExtent = dp._endCap.transform.position.z - _startPoint.transform.position.z;
    }

    public DecorProp FindPooledDecor(string objName)
    {
        DecorProp d = null;

        if(_pooledDecors.Count == 0)
        {
            return d;
        }

        for(int i=0;i<_pooledDecors.Count;i++)
        {
            if(_pooledDecors[i].gameObject.name == objName)
            {
                d = _pooledDecors[i];
                // Takes the first match out of the pool so it is not handed out twice.
                _pooledDecors.RemoveAt(i);
                break;
            }
        }

        return d;
    }

    public void PoolDisabledDecor(DecorProp dp)
    {
        dp.gameObject.SetActive(false);
        _pooledDecors.Add(dp);
    }

    public void WipeAndReset()
    {
        foreach (Transform child in _startPoint.transform)
        {
            // Destroy is deferred to the end of the frame, and both lists are cleared just after,
            // so pooled pieces are dropped along with the rest.
            Destroy(child.gameObject);
        }

        railExtent = 0;
        _allSpawnedDecors.Clear();
        _pooledDecors.Clear();
    }

}
