/*
 * Runs base game setup, then stores teamController cast as NormalGameTeamController; a mismatched
 * type throws.
 */
using UnityEngine;

public class NormalGame : GameBase {

	protected NormalGameTeamController normalTeamController;
	public override void GameInit()
	{
		base.GameInit();

		normalTeamController = (NormalGameTeamController)teamController;
	}
}
