/*
 * Destroys its object through ResourceManager once LifeTime seconds have passed since Start,
 * calling OnDestroyDelegate first. ResetItem restarts the count. Awake clears the delegate, so it
 * must be assigned after Awake.
 */
using UnityEngine;

public class SucideItem : MonoBehaviour
{
    public delegate void _OnDestroyDelegate();
    public _OnDestroyDelegate OnDestroyDelegate = null;

    public float	LifeTime = 1f;

    float	StartTime = 0f;

    void Awake()
    {
        OnDestroyDelegate = null;
    }

    // Use this for initialization
    void Start()
    {
        StartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - StartTime > LifeTime)
        {
            if (OnDestroyDelegate != null)
                OnDestroyDelegate();

            ResourceManager.Destroy(gameObject,0);
        }
    }

    public void	ResetItem()
    {
        StartTime = Time.time;
    }
}
