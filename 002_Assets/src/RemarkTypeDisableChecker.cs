/*
 * Decides whether a chat type can be used, judging party membership, guild name and whether the
 * LINE app is installed. Check maps PARTY, GUILD, ALLIANCE and LINE to these flags and enables any
 * other type. Until Init sets the LINE flag, it stays false, so LINE counts as enabled.
 */
using UnityEngine;

public class RemarkTypeDisableChecker {
    private bool m_is_line_disable;

    public RemarkTypeDisableChecker() { }

    /// <summary> パーティに所属しているか </summary>
    public bool is_party_disable {
        get {
            // With no PartyManager instance this is false, so PARTY counts as enabled.
            return PartyManager.inst != null && PartyManager.inst.memberInfoS.Length <= 0;
        }
    }
    /// <summary> LINE発言が無効か </summary>
    public bool is_line_disable {
        get {
            return m_is_line_disable;
        }
    }
    /// <summary> ギルドに所属しているか </summary>
    public bool is_guild_disable {
        get {
            // An empty guild name, or no PlayerController instance, disables the guild.
            return PlayerController.inst != null ? PlayerController.inst.guildName == "" : true;
        }
    }
    /// <summary> 同盟に所属しているか </summary>
    public bool is_alliance_disable {
        get {
            // Alliance availability simply follows guild availability.
            return is_guild_disable;
        }
    }

    public void Init() {
        // With no package name configured, the LINE flag keeps its previous value.
        if(AvabelSetting.Instance.LinePackageNameOnPlatform != null) {
            m_is_line_disable = !PluginUtil.IsInstalledApps(AvabelSetting.Instance.LinePackageNameOnPlatform);
        }
    }

    /// <summary> Check type enable. </summary>
    public bool Check(ChatType type) {
        switch(type) {
            case ChatType.PARTY:
                return !is_party_disable;
            case ChatType.GUILD:
                return !is_guild_disable;
            case ChatType.ALLIANCE:
                return !is_alliance_disable;
            case ChatType.LINE:
                return !m_is_line_disable;
            default:
                return true;
        }
    }
}
