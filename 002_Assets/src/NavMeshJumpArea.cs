/*
 * Marks the area around a NavMeshLink where the player can trigger a jump, and tells whether a
 * given move should use it. FixedUpdate rebuilds two oriented boxes from the link points and this
 * transform, one on the start half of the link and one on the end half. It then publishes this
 * component in the static Current while the player is inside either box. CanJump tests a start and
 * an end position against those boxes, the link's z direction and jumpDirection. The gizmo methods
 * draw only in play mode, because the matrices are filled in by FixedUpdate.
 */
using System;
using UnityEngine;
using UnityEngine.AI;


[RequireComponent(typeof(NavMeshLink))]
public class NavMeshJumpArea : MonoBehaviour
{
    private NavMeshLink _navMeshLink;

    /// <summary>
    /// World transforms of the two boxes, each with its origin at a quarter point of the link and
    /// its axes following this object's rotation.
    /// </summary>
    private Matrix4x4 _startBoundsMatrix;
    private Matrix4x4 _endBoundsMatrix;

    /// <summary>
    /// One local-space box shared by both matrices; its center is left at the default zero, so each
    /// box is centered on its matrix origin.
    /// </summary>
    private Bounds _boundsArea;

    /// <summary>
    /// Shared by all instances, so among several areas holding the player, the last one to run
    /// FixedUpdate sets it.
    /// </summary>
    public static NavMeshJumpArea Current { get; private set; }

    public enum JumpDirectionType
    {
        Both,
        StartToEnd,
        EndToStart,
    }
    public JumpDirectionType jumpDirection = JumpDirectionType.Both;

    private void Awake()
    {
        _navMeshLink = GetComponent<NavMeshLink>();
    }

    private void UpdateBounds()
    {
        Vector3 startWorldPos = transform.position + transform.rotation * _navMeshLink.startPoint;
        Vector3 endWorldPos = transform.position + transform.rotation * _navMeshLink.endPoint;
        Vector3 middleWorldPos = (startWorldPos + endWorldPos) * 0.5f;

        // The difference is taken in the link's local space, so its components line up with the
        // rotated box axes.
        Vector3 directionDiff = _navMeshLink.endPoint - _navMeshLink.startPoint;

        Vector3 middleStartPos = (middleWorldPos + startWorldPos) * 0.5f;
        _startBoundsMatrix = Matrix4x4.Translate(middleStartPos) * Matrix4x4.Rotate(transform.rotation);
        // Example: startPoint (0,0,-2), endPoint (0,1,2) and width 1 give half extents (0,0.5,2);
        // x then becomes 1, and the padding makes the size (3,0.5,4).
        Vector3 boundSize = new Vector3(Mathf.Abs(directionDiff.x), Mathf.Abs(directionDiff.y), Mathf.Abs(directionDiff.z)) * 0.5f;
        boundSize.x = _navMeshLink.width;
        // Adds 2 units of slack across and along the link, but none in height.
        _boundsArea.size = boundSize + new Vector3(2.0f, 0.0f, 2.0f);

        Vector3 middleEndPos = (middleWorldPos + endWorldPos) * 0.5f;
        _endBoundsMatrix = Matrix4x4.Translate(middleEndPos) * Matrix4x4.Rotate(transform.rotation);
    }

    private void FixedUpdate()
    {
        UpdateBounds();

        if (PlayerController.inst != null)
        {
            Vector3 playerPos = PlayerController.inst.transform.position;
            Vector3 startMaxIbsPos = _startBoundsMatrix.inverse.MultiplyPoint3x4(playerPos);
            Vector3 endMaxIbsPos = _endBoundsMatrix.inverse.MultiplyPoint3x4(playerPos);
            if (_boundsArea.Contains(startMaxIbsPos) || _boundsArea.Contains(endMaxIbsPos))
            {
                Current = this;
            }
            else if (Current == this)
            {
                Current = null;
            }
        }
    }

    /// <summary>
    /// Checks the start-to-end case first, and the reverse case only when the link is
    /// bidirectional; each case also needs jumpDirection to allow it.
    /// </summary>
    public bool CanJump(Vector3 start, Vector3 end)
    {
        Vector3 startMaxInsPos = _startBoundsMatrix.inverse.MultiplyPoint3x4(start);
        Vector3 endMaxInsPos = _endBoundsMatrix.inverse.MultiplyPoint3x4(end);

        Vector3 startLocalPos = transform.InverseTransformPoint(start);
        Vector3 endLocalPos = transform.InverseTransformPoint(end);

        if (jumpDirection == JumpDirectionType.Both || jumpDirection == JumpDirectionType.StartToEnd)
        {
            if (_boundsArea.Contains(startMaxInsPos))
            {
                // Mathf.Sign returns 1 for zero, so a move with no local z change counts as moving
                // in the positive direction.
                if (Mathf.Sign(endLocalPos.z - startLocalPos.z) == Mathf.Sign(_navMeshLink.endPoint.z - _navMeshLink.startPoint.z))
                {
                    // A height change of at least 0.5 units is enough on its own; otherwise the
                    // end position must lie inside the end box.
                    if ((Mathf.Abs(end.y - start.y) >= 0.5f ||_boundsArea.Contains(endMaxInsPos)))
                    {
                        return true;
                    }
                }
            }
        }

        if (_navMeshLink.bidirectional)
        {
            if (jumpDirection == JumpDirectionType.Both || jumpDirection == JumpDirectionType.EndToStart)
            {
                // The positions are swapped here: end is measured against the start box, and start
                // against the end box.
                startMaxInsPos = _startBoundsMatrix.inverse.MultiplyPoint3x4(end);
                endMaxInsPos = _endBoundsMatrix.inverse.MultiplyPoint3x4(start);

                if (_boundsArea.Contains(endMaxInsPos))
                {
                    if (Mathf.Sign(startLocalPos.z - endLocalPos.z) == Mathf.Sign(_navMeshLink.startPoint.z - _navMeshLink.endPoint.z))
                    {
                        if ((Mathf.Abs(start.y - end.y) >= 0.5f || _boundsArea.Contains(startMaxInsPos)))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            if (PlayerController.inst != null && Current == this)
            {
                // ギズモの変換行列を保存
                Matrix4x4 defaultMatrix = Gizmos.matrix;

                Vector3 playerPos = PlayerController.inst.transform.position;
                Vector3 startMaxIbsPos = _startBoundsMatrix.inverse.MultiplyPoint3x4(playerPos);
                Vector3 endMaxIbsPos = _endBoundsMatrix.inverse.MultiplyPoint3x4(playerPos);
                // Draws a solid box only for the half holding the player, preferring the start box
                // when both contain it.
                if (_boundsArea.Contains(startMaxIbsPos))
                {
                    Gizmos.matrix = _startBoundsMatrix;
                    Gizmos.DrawCube(_boundsArea.center, _boundsArea.size);
                }
                else if (_navMeshLink.bidirectional && _boundsArea.Contains(endMaxIbsPos))
                {
                    Gizmos.matrix = _endBoundsMatrix;
                    Gizmos.DrawCube(_boundsArea.center, _boundsArea.size);
                }

                // ギズモの変換行列を元に戻す
                Gizmos.matrix = defaultMatrix;
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            // ギズモの変換行列を保存
            Matrix4x4 defaultMatrix = Gizmos.matrix;

            Gizmos.matrix = _startBoundsMatrix;
            Gizmos.DrawWireCube(_boundsArea.center, _boundsArea.size);

            if (_navMeshLink.bidirectional)
            {
                Gizmos.matrix = _endBoundsMatrix;
                Gizmos.DrawWireCube(_boundsArea.center, _boundsArea.size);
            }

            // ギズモの変換行列を元に戻す
            Gizmos.matrix = defaultMatrix;
        }
    }
}
