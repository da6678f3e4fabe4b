/*
 * Finds the object nearest the sphere's centre among colliders overlapping the sphere that pass a
 * filter. Distances are compared as squared lengths to each collider's transform position.
 */
using System;
using UnityEngine;

public class SphereSensor : IObjectSensor
{
    private Vector3 m_position;
    private float m_radius;

    public SphereSensor(Vector3 position, float radius)
    {
        m_position = position;
        m_radius = radius;
    }

    public Vector3 position { get { return m_position; } set { m_position = value; } }
    public float radius { get { return m_radius; } set { m_radius = value; } }

    public GameObject GetObject(System.Predicate<GameObject> dst)
    {
        Collider[] colliders = Physics.OverlapSphere(m_position, m_radius);

        GameObject result = null;
        // The starting bound is just over the squared radius, so a transform farther out than that
        // is never chosen even when its collider overlaps. For example, radius 5 gives 26, so only
        // transforms within about 5.1 can win.
        float distance = (m_radius * m_radius + 1);

        for (int i = colliders.Length - 1; i >= 0; i--)
        {
            if (!dst(colliders[i].gameObject)) { continue; }

            float dis = (colliders[i].transform.position - m_position).sqrMagnitude;
            // With a strict comparison, ties keep the first match; the loop runs backwards, so
            // that is the one with the higher index.
            if (distance > dis)
            {
                result = colliders[i].gameObject;
                distance = dis;
            }
        }

        return result;
    }
}
