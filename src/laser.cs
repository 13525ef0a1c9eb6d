using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One segment of the laser path: origin, direction, the hit it produced, and the mirror that hit
/// last spawned a reflected segment from.
/// </summary>
[System.Serializable]
public class AddetiveRay{
    public Vector3 pos, dir;
    public RaycastHit hit;
    public mirror morr;
}

/// <summary>
/// Casts a chain of rays each frame, one per mirror bounce, draws them with a LineRenderer and
/// tells the object at the end of the chain it is lit.
/// </summary>
public class laser : MonoBehaviour {
    private float hit_dist = 1000f;
    /// <summary>
    /// Most segments the beam is cast in; a mirror hit by the last one ends the beam there, so
    /// mirrors facing each other do not bounce it without end.
    /// </summary>
    private int max_rays = 32;
    /// <summary>
    /// Starts paused, so no rays are cast until Pause(false) is received.
    /// </summary>
    private bool pause = true;


    public List<AddetiveRay> rays = new List<AddetiveRay>();
    private LineRenderer line_effect;
    private Transform point;
    private GameObject laser_target;

    private bool activate;
    private Transform hit_effect;
    private AudioSource[] audios;

    

    void Awake()
    {
        audios = transform.parent.GetComponentsInChildren<AudioSource>();
        hit_effect = transform.Find("effect");
        line_effect = GetComponent<LineRenderer>();
        point = transform.Find("point");
        // rays[0] always exists; ClearAllRays and LineEffects rely on the list never being empty.
        rays.Add(new AddetiveRay());
    }

    void Pause(bool e)
    {
        pause = e;
        if (e)
        {
            OnOffAudios(false);
            ClearAllRays();
        }
        else
        {
            OnOffAudios(true);
        }
    }

    void ClearAllRays()
    {
        // Stops above index 0 so the source ray is kept; removing from the end keeps lower indices
        // valid.
        for (int i = rays.Count - 1; i > 0; i--)
        {
            ClearRay(i);
        }
        rays[0].morr = null;
        line_effect.positionCount = 0;
        laser_target = null;
        hit_effect.gameObject.SetActive(false);
    }

    void OnOffAudios(bool e)
    {
        if (e)
        {
            for (int i = 0; i < audios.Length; i++)
            {
                audios[i].Play();
            }
        }
        else
        {
            for (int i = 0; i < audios.Length; i++)
            {
                audios[i].Pause();
            }
        }
    }

    void GoToStartPos()
    {
        hit_dist = 1000f;
        laser_target = null;
    }

	// Update is called once per frame
	void Update () {
        if (!pause)
        {
            CastRays();
        }
	}

    /// <summary>
    /// The list can grow inside this loop when TestForMirror appends a reflected ray, so rays.Count
    /// is re-read every pass and the new ray is cast in the same frame, up to max_rays.
    /// </summary>
    void CastRays()
    {
        for (int i = 0; i < rays.Count; i++)
        {
            if(i == 0)
            {
                // Only the first ray follows the emitter; later rays take their origin and
                // direction from the previous hit.
                rays[0].dir = point.transform.forward;
                rays[0].pos = point.transform.position;
            }
            Physics.Raycast(rays[i].pos, rays[i].dir, out rays[i].hit, hit_dist);
            // Passing i + 1 gives the index of the ray this hit feeds, so an existing reflected
            // ray is updated in place instead of re-added.
            if (!TestForMirror(rays[i], i + 1))
            {
                // With no mirror hit, every later segment is stale and is dropped from the end of
                // the list.
                for (int j = rays.Count - 1; j > i; j--)
                {
                    ClearRay(j);
                }
            }
            // Only the last segment's hit switches objects, so things struck midway by a mirror
            // bounce are not signalled.
            if(i == rays.Count - 1)
            {
                OnOffObjects(rays[i].hit);
            }
        }
        LineEffects();
    }

    void OnOffObjects(RaycastHit h)
    {
        if(h.collider != null)
        {
            // OnObjects and OffObjects are sent only when the target changes, not every frame; the
            // old target is switched off before the new one is switched on.
            if(h.collider.gameObject != laser_target)
            {
                if(laser_target != null)
                {
                    laser_target.SendMessage("OffObjects", SendMessageOptions.DontRequireReceiver);
                }
                laser_target = h.collider.gameObject;
                laser_target.SendMessage("OnObjects", SendMessageOptions.DontRequireReceiver);
            }
            hit_effect.rotation = Quaternion.LookRotation(h.normal);
        }
        else
        {
            if(laser_target != null)
            {
                laser_target.SendMessage("OffObjects", SendMessageOptions.DontRequireReceiver);
                laser_target = null;
            }
        }
    }

    void ClearRay(int index)
    {
        rays.RemoveAt(index);
    }

    void LineEffects()
    {
        // One point for the origin plus one per segment end: with 3 rays, 4 points.
        line_effect.positionCount = rays.Count + 1;
        for (int i = 0; i < rays.Count; i++)
        {
            if(i == 0)
            {
                line_effect.SetPosition(0, rays[0].pos);
            }
            if(rays[i].hit.collider != null)
            {
                line_effect.SetPosition(i + 1, rays[i].hit.point);
            }
            else
            {
                // A miss is drawn out to the full cast distance, e.g. 1000 units along dir.
                line_effect.SetPosition(i + 1, rays[i].pos + rays[i].dir * hit_dist);
            }
        }

        if(rays[rays.Count - 1].hit.collider != null)
        {
            hit_effect.gameObject.SetActive(true);
            hit_effect.transform.position = rays[rays.Count - 1].hit.point;
            hit_effect.transform.rotation = Quaternion.LookRotation(rays[rays.Count - 1].hit.normal);
        }
        else
        {
            hit_effect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true when r hit a mirror short of max_rays and makes sure ray nr carries the
    /// reflection. A new ray is appended only when r had no mirror before; after that it is reused,
    /// so one bounce never adds two rays.
    /// </summary>
    bool TestForMirror(AddetiveRay r, int nr)
    {
        if(r.hit.collider != null)
        {
            var morr = r.hit.collider.GetComponent<mirror>();
            if(morr != null && nr < max_rays)
            {
                if(r.morr != morr)
                {
                    if (r.morr == null)
                    {
                        AddetiveRay mray = new AddetiveRay();
                        // Reflects about the mirror's forward axis, so that axis is treated as the
                        // mirror's surface normal.
                        mray.dir = Vector3.Reflect(r.dir, morr.transform.forward);
                        mray.pos = r.hit.point;
                        rays.Add(mray);
                    }
                    else
                    {
                        rays[nr].dir = Vector3.Reflect(r.dir, morr.transform.forward);
                        rays[nr].pos = r.hit.point;
                    }
                    r.morr = morr;
                }
                else
                {
                    rays[nr].dir = Vector3.Reflect(r.dir, morr.transform.forward);
                    rays[nr].pos = r.hit.point;
                }
                return true;
            }
            else
            {
                // Clearing morr here lets a later mirror hit append a fresh ray after CastRays has
                // removed the following ones.
                r.morr = null;
                return false;
            }
        }
        else
        {
            r.morr = null;
            return false;
        }
    }

}
