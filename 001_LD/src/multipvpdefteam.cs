/*
 * Draws a defence team as a grid of scaled-down character icons with a battle-point label. One Set
 * overload takes an account team and computes the battle point from its characters and their slot
 * skills. The other takes a game-start team and shows the battle point it is given. Both clear the
 * grid first, and SetEmpty clears both the grid and the label.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPVPDefTeam : MonoBehaviour
{
	public UILabel BPLabel;
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject commonCharObj;

	public void SetEmpty()
	{
		NGUITools.RemoveAllChild(grid.gameObject);
		BPLabel.text = string.Empty;
	}

	public void Set(LD.Account.Team teamInfo)
	{
		NGUITools.RemoveAllChild(grid.gameObject);

		List<LD.Character> characters = new List<LD.Character>();
		Dictionary<int, List<long>> char_skill = new Dictionary<int, List<long>>();

		for(int i=0; i<teamInfo.slots.Count; i++)
		{
			// Every slot's charGrp must resolve to an owned character, and Dictionary.Add throws
			// if two slots share a charGrp.
			LD.Character targetChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(teamInfo.slots[i].charGrp);
			characters.Add(targetChar);
			char_skill.Add(targetChar.charGrp, teamInfo.slots[i].skills);
			
			Common_Character targetCharComponet = NGUITools.AddChild(grid.gameObject, commonCharObj).GetComponent<Common_Character>();
			targetCharComponet.gameObject.transform.localScale = Variable.GetVector3(0.6f, 0.6f, 0.6f);
			targetCharComponet.SetAttribute_Grade_BotInfo(targetChar);
			UIEventListener.Get(targetCharComponet.gameObject).onPress = targetCharComponet.CharInfoOnPress;
		}

		BPLabel.text = TableManager.ParseUICode("Battle_Point_2") + " " + Util.GetTeamStrength(characters, char_skill);
        // After the icons are added, the scroll view is reset and the grid is told to lay out its
        // children again.
        scrollView.ResetPosition();
        grid.repositionNow = true;
	}

    public void Set(LD.GameStart.Req.Team teamInfo, int battlePoint)
    {
        NGUITools.RemoveAllChild(grid.gameObject);

        for (int i = 0; i < teamInfo.slots.Count; i++)
        {
            // The slot holds a character index, and the owned character is looked up by that
            // index's evolution group.
            LDCharacterProperty charProp = new LDCharacterProperty(teamInfo.slots[i].charIdx);
            LD.Character targetChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charProp.Evolution_Group_Index);

            Common_Character targetCharComponet = NGUITools.AddChild(grid.gameObject, commonCharObj).GetComponent<Common_Character>();
            targetCharComponet.gameObject.transform.localScale = Variable.GetVector3(0.6f, 0.6f, 0.6f);
            targetCharComponet.SetAttribute_Grade_BotInfo(targetChar);
            UIEventListener.Get(targetCharComponet.gameObject).onPress = targetCharComponet.CharInfoOnPress;
        }

        BPLabel.text = TableManager.ParseUICode("Battle_Point_2") + " " + battlePoint.ToString();
        scrollView.ResetPosition();
        grid.repositionNow = true;
    }
}
