using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

/// <summary>
/// Model to define a <see cref="Castle"/> route.
/// </summary>
[Serializable]
public class GameRoute : ISerializable
{
    #region Variables

    /// <summary>
    /// List of <see cref="Vector3"/> that define the route.
    /// </summary>
    public List<Vector3> Route;

    /// <summary>
    /// Distance of the route.
    /// </summary>
    public float RouteDistance;

    #endregion

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="GameRoute"/> class.
    /// </summary>
    public GameRoute()
    {
        Route = new List<Vector3>();
        RouteDistance = 0.00f;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GameRoute"/> class.
    /// </summary>
    /// <param name="path">Path.</param>
    public GameRoute(List<Vector3> path)
    {
        // The route keeps a reference to the caller's list rather than a copy, so later edits to
        // that list are not reflected in RouteDistance.
        Route = path;
        RouteDistance = 0;
        // RouteDistance is the sum of the segment lengths. Points (0,0,0), (3,4,0) and (3,4,12)
        // give 5 + 12 = 17. With fewer than two points it is 0.
        for (int i = 0; i < path.Count - 1; i++)
        {
            RouteDistance += Vector3.Distance(path[i], path[i + 1]);
        }
    }

    /// <summary>
    /// Custom Constructor for Deserialization
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    private GameRoute(SerializationInfo info, StreamingContext context)
    {
        // The key names here must match the ones written in GetObjectData, or older saved caches
        // will fail to load.
        Route = (List<Vector3>)info.GetValue("Route", typeof(List<Vector3>));

        RouteDistance = (float)info.GetValue("RouteDistance", typeof(float));
    }

    /// <summary>
    /// Serialization for <see cref="GameRoute"/>
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("Route", Route);
        info.AddValue("RouteDistance", RouteDistance);
    }

    #endregion
}


/// <summary>
/// Model to save the previous <see cref="GameRoute"/> 
/// </summary>
[Serializable]
public class GameRoutesCache : ISerializable
{
    /// <summary>
    /// Cached routes.
    /// </summary>
    public Dictionary<int, GameRoute> GameRoutes;

    /// <summary>
    /// Initializes a new instance of the <see cref="GameRoutesCache"/> class.
    /// </summary>
    public GameRoutesCache()
    {
        GameRoutes = new Dictionary<int, GameRoute>();
    }

    /// <summary>
    /// Custom Constructor for Deserialization
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    private GameRoutesCache(SerializationInfo info, StreamingContext context)
    {
        // The key name must match the one written in GetObjectData, or saved caches will not
        // deserialize.
        GameRoutes = (Dictionary<int, GameRoute>)info.GetValue("GameRoutes", typeof(Dictionary<int, GameRoute>));
    }

    /// <summary>
    /// Serialization for <see cref="GameRoutesCache"/>
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("GameRoutes", GameRoutes);
    }
}


/// <summary>
/// Loads the game data (XML under Resources/Data) and saves and loads the player's
/// <see cref="PlayerConf"/> in <see cref="ObscuredPrefs"/>.
/// </summary>
public static class GameDB
{
    /// <summary>
    /// ObscuredPrefs key of the saved profile (BinaryFormatter bytes as base64).
    /// </summary>
    const string PlayerConfKey = "PlayerConf";

    /// <summary>
    /// Reads Resources/Data/<paramref name="name"/> with XmlSerializer; T is one of the XML roots
    /// named "Data" (DataContainer, Skills, GameMissions, Achievements).
    /// </summary>
    public static T LoadData<T>(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(asset.text))
        {
            return (T)serializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// The saved profile, or null when there is none.
    /// </summary>
    public static PlayerConf LoadPlayerConf()
    {
        string data = ObscuredPrefs.GetString(PlayerConfKey, string.Empty);
        if (string.IsNullOrEmpty(data))
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(data)))
        {
            return (PlayerConf)new BinaryFormatter().Deserialize(stream);
        }
    }

    public static void SavePlayerConf(PlayerConf conf)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            new BinaryFormatter().Serialize(stream, conf);
            ObscuredPrefs.SetString(PlayerConfKey, Convert.ToBase64String(stream.ToArray()));
        }
    }
}
