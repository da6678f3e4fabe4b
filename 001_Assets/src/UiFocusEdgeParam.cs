/*
 * Holds one focus edge: a node name, a direction from it, and the target name it leads to.
 */
using UnityEngine;

public struct UiFocusEdgeParam {
    public string node_name;
    public string target_name;
    public UiFocusEdgeDir direction;

    public UiFocusEdgeParam(string node_name, UiFocusEdgeDir direction, string target_name) {
        this.node_name = node_name;
        this.direction = direction;
        this.target_name = target_name;
    }
}
