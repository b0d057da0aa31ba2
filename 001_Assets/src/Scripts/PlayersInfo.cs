/*
 * A per-player component holding identity, race progress, points and disqualification state. The
 * position setter accepts updates while the player is racing and latches the value once the player
 * finishes or is disqualified. The avatar id is read lazily from a "ModelView" child unless one
 * has been assigned.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
    private int _position;
	public string UserName = string.Empty;
	public bool IsFinished;
	public int UserId;
    public int points;
    public bool isCurrentSegmentFinished;

    public GameObject playersTransform;

    private int avatarId = -1;
    private int userDistance;

    public bool IsPlayerDisqualified;

    public AbilityType UsersNextAbility;

    public int UserDistance
    {
        get { return this.userDistance; }
        set { this.userDistance = value; }
    }

    private bool isDisqulificationPositionSet;
    private bool isFinishPositionSet;

    public int position
    {
        get
        {
            return this._position;
        }
        // While the player is neither finished nor disqualified, every value is taken. After
        // IsFinished or IsPlayerDisqualified becomes true, exactly one more assignment is accepted
        // for each flag and later ones are ignored. For example, a player at 3 who finishes and is
        // then set to 2 stays at 2 even if 5 is assigned later.
        set
        {
            if (!this.IsPlayerDisqualified && !this.IsFinished) 
            {
                this._position = value;
            }

            if (!this.isFinishPositionSet && this.IsFinished)
            {
                this._position = value;
                this.isFinishPositionSet = true;
            }

            if (!this.isDisqulificationPositionSet && this.IsPlayerDisqualified)
            {
                this._position = value;
                this.isDisqulificationPositionSet = true;
            }
        }
    }

    public int currentAvatar
    {
        get
        {
            // -1 means not yet known. If the child or its ModelView component is missing, the id
            // stays -1 and the lookup is retried on the next read.
            if (this.avatarId == -1)
            {
                Transform modelView = this.transform.Find("ModelView");
                if (modelView != null)
                {
                     ModelView modelViewComponent = modelView.GetComponent<ModelView>();

                    if (modelViewComponent != null)
                    {
                        this.avatarId = modelViewComponent.currentId;
                    }
                }

                return this.avatarId;
            }

            return this.avatarId;
        }
        set
        {
            this.avatarId = value;
        }
    }

}
