using UnityEngine;

/// <summary>
/// 불멸의 사원 게임에서 사용하는 우리 팀
/// </summary>
public class ImmortalTempleTeamController : TeamController
{
    public ImmortalTempleTeamController()
        : base()
    {
    }

    /// <summary>
    /// The party has no entry work to do. The enemy team starts the fight instead.
    /// </summary>
    public override void AllPlayerEnteredLink()
    {
    }

}
