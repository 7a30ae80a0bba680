/*
 * Sets up a controller with idle, run, attack and damage states, starts it in idle by a forced
 * switch, and turns state enum values into name strings.
 */
using UnityEngine;

// Controller의 AI 상태를 관리하는 컨트롤러.
public class LDController : Controller
{
	public LDController()
	{
	}

	// 컨트롤러가 사용하고 있는 상태를 등록해준다.
	public override void OnInitStates()
	{
		RegisterControlState<LDControlState_Idle>();
		RegisterControlState<LDControlState_Run>();
		RegisterControlState<LDControlState_Attack>();
		RegisterControlState<LDControlState_Damage>();
	}

	// 디폴트 상태를 지정해준다.
	public override void OnInitDefaultState()
	{
		SetControlState(EnumUtility.GetEnumNameByType<LDStateCollection>(LDStateCollection.LDControlState_Idle), true);
	}

    /// <summary>
    /// Gives the same enum-name string form that the default state setup passes to SetControlState.
    /// </summary>
    public static string ConvStateToString(LDStateCollection enControlState)
    {
        return EnumUtility.GetEnumNameByType<LDStateCollection>(enControlState);
    }
}
