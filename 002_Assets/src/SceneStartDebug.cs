/*
 * Defines XML-serializable types for a server list: a ServerInfoList root holding repeated
 * ServerInfo elements. Each element carries a group number, name, host, port, resource URL,
 * resource directory and develop flag. Also declares an empty MonoBehaviour.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


public class LocalServer
{
    [XmlElement("serverGroupNo")]
    public int serverGroupNo;

    [XmlElement("name")]
    public string name;

    [XmlElement("host")]
    public string host;

    [XmlElement("port")]
    public int port;

    [XmlElement("resUrl")]
    public string resUrl;

    [XmlElement("resDir")]
    public string resDir;

    [XmlElement("isDevelop")]
    public bool isDevelop;
}

[XmlRoot("ServerInfoList")]
public class LocalServerList
{
    /// <summary>
    /// XmlElement on a list makes each server a flat, repeated ServerInfo element directly under
    /// the root, with no wrapping element.
    /// </summary>
    [XmlElement("ServerInfo")]
    public List<LocalServer> servers;
}

public class SceneStartDebug : MonoBehaviour
{
}
