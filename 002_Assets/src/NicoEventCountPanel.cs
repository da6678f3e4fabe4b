/*
 * Holds the event countdown text and a template for team rows. CreateTeams clones the template
 * once per team under the template's own parent and stores each clone's icon, name text and score
 * text in the teams array for the caller to fill.
 */
using UnityEngine;
using UGUI;
using UnityEngine.UI;

public class NicoEventCountPanel : MonoBehaviour
{
    [SerializeField]
    private Text _timeText;
    [SerializeField]
    private GameObject _teamPrefab;

    public Text timeText { get { return this._timeText; } }
    public GameObject teamPrefab { get { return this._teamPrefab; } }

    public Team[] teams { get; private set; }

    public void CreateTeams( int teamCount )
    {
        this.teams = new Team[ teamCount ];

        for ( int i = 0; i < teamCount; i++ )
        {
            var gameObject = Instantiate( this.teamPrefab, this.teamPrefab.transform.parent );
            gameObject.SetActive( true );
            // Team is a struct, so each field is assigned through the array element itself;
            // writing to a local copy would leave the array unchanged.
            this.teams[ i ].icon = gameObject.GetComponentInChildren<AtlasImage>();
            this.teams[ i ].nameText = gameObject.transform.Find( "NameText" ).GetComponent<Text>();
            this.teams[ i ].countText = gameObject.transform.Find( "ScoreText" ).GetComponent<Text>();
        }
    }

    public struct Team
    {
        public GameConstants.TeamType teamType;
        public AtlasImage icon;
        public Text nameText;
        public Text countText;
    }
}
