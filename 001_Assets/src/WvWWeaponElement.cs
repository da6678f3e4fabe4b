/// <summary>
/// Holds one weapon's settings: ids, per-team mob numbers, rotation limits and speeds, and camera
/// distance and height limits. It also offers an all-zero default constructor, checks for unset
/// rotation limits, a team-to-mob lookup and a multi-line text dump.
/// </summary>
public class WvWWeaponElement
{
    public int uniqueID;

    public int wvwObjID;

    public int wvwMobNo;

    public int wvwRedMobNo;

    public int wvwBlueMobNo;

    public int wvwGreenMobNo;

    public byte weaponSkillTableId;

    public float rotateYUpperLimit;

    public float rotateYLowerLimit;

    public float rotateYSpeed;

    public float rotateXUpperLimit;

    public float rotateXLowerLimit;

    public float rotateXSpeed;

    public int boardingEmotionID;

    public float defaultCameraDistance;

    public float maxCameraDistance;

    public float minCameraDistance;

    /// <summary>WvW搭乗時の上下カメラ制限高さ(MIN)</summary>
    public float minCameraHegiht;

    public float maxCameraHegiht;

    /// <summary>
    /// Fields not set here, such as boardingEmotionID and the camera distances, still start at zero
    /// because C# fields default to zero.
    /// </summary>
    public WvWWeaponElement()
    {
        uniqueID = 0;
        wvwObjID = 0;
        wvwMobNo = 0;
        wvwRedMobNo = 0;
        wvwBlueMobNo = 0;
        wvwGreenMobNo = 0;
        weaponSkillTableId = 0;
        rotateYUpperLimit = 0.0f;
        rotateYLowerLimit = 0.0f;
        rotateYSpeed = 0.0f;

        rotateXUpperLimit = 0.0f;
        rotateXLowerLimit = 0.0f;
        rotateXSpeed = 0.0f;
        minCameraHegiht = 0.0f;
    }

    /// <summary>
    /// True only when both Y limits are zero: limits of 0 and 0 give true, while 0 and 30 give
    /// false.
    /// </summary>
    public bool isRotateYLimit
    {
        get
        {
            return rotateYUpperLimit == 0f && rotateYLowerLimit == 0f;
        }
    }

    /// <summary>
    /// The same test applied to the X limits.
    /// </summary>
    public bool isRotateXLimit
    {
        get
        {
            return rotateXUpperLimit == 0f && rotateXLowerLimit == 0f;
        }
    }

    /// <summary>
    /// Picks the mob number of the team whose WvWForceType value equals team.
    /// </summary>
    public int GetMobNo(int team)
    {
        switch (team)
        {
            case (int)WvWForceType.RED:
                return wvwRedMobNo;

            case (int)WvWForceType.BLUE:
                return wvwBlueMobNo;

            case (int)WvWForceType.GREEN:
                return wvwGreenMobNo;
        }

        // Any other team value falls back to the red team's number; wvwMobNo is not consulted.
        return wvwRedMobNo;
    }

    public override string ToString()
    {
        // Lists eighteen fields, one per line; the line labelled cameraOffsetY shows
        // minCameraHegiht, and maxCameraHegiht is not included.
        return string.Format("uniqueID : {0}" + "\n" +
            "wvwObjID : {1}" + "\n" +
            "wvwMobNo : {2}" + "\n" +
            "wvwRedMobNo : {3}" + "\n" +
            "wvwBlueMobNo : {4}" + "\n" +
            "wvwGreenMobNo : {5}" + "\n" +
            "weaponSkillTableId : {6}" + "\n" +
            "rotateYUpperLimit : {7}" + "\n" +
            "rotateYLowerLimit : {8}" + "\n" +
            "rotateYSpeed : {9}" + "\n" +
            "rotateXUpperLimit : {10}" + "\n" +
            "rotateXLowerLimit : {11}" + "\n" +
            "rotateXSpeed : {12}" + "\n" +
            "boardingEmotionID : {13}" + "\n" +
            "defaultCameraDis : {14}" + "\n" +
            "maxCameraDis : {15}" + "\n" +
            "minCameraDis : {16}" + "\n" +
            "cameraOffsetY : {17}",
            uniqueID,
            wvwObjID,
            wvwMobNo,
            wvwRedMobNo,
            wvwBlueMobNo,
            wvwGreenMobNo,
            weaponSkillTableId,
            rotateYUpperLimit,
            rotateYLowerLimit,
            rotateYSpeed,
            rotateXUpperLimit,
            rotateXLowerLimit,
            rotateXSpeed,
            boardingEmotionID,
            defaultCameraDistance,
            maxCameraDistance,
            minCameraDistance,
            minCameraHegiht
            );
    }
}
