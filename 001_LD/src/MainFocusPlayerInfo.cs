using UnityEngine;//유니티엔진 using구문
using System.Collections;//System컬렉션 using구문

//메인화면의 캐릭터 정보 게이지에 관련된 클래스입니다.
public class MainFocusPlayerInfo : MainPlayerInfo //해당 클래스는 MainPlayerInfo 클래스를 상속받습니다.
{
	public float offsetX; //위치 보정시 사용되는 offsetX 값
	public float offsetY; //위치 보정시 사용되는 offsetY 값

	//해당 캐릭터 정보의 월드포지션을 UI포지션으로 변경하여 해당 캐릭터 정보 위에 위치되도록 하는 함수입니다.
	public override void ChangePosition()
	{
		Vector3 pos = this.playerTrans.position; //캐릭터의 월드 포지션 값을 받아옵니다.

		Vector3 originPos =  PlayerInfoUI.WorldToUIPosition( pos , this.transform , 0f );//월드포지션을 UI 포지션으로 변경하여 originPos에 저장합니다.
		Vector3 movePos = pos; //보정값 계산을 위해 movePos 변수를 생성하여 pos값을 할당합니다.

		// Bounds are read from an enabled collider, so a disabled one is switched on briefly and
		// then restored.
		bool isTempEnableCollider = playerTrans.collider.enabled; //캐릭터 콜라이더의 활성화 여부를 isTempEnableCollider 변수에 일시적으로 저장합니다.

		if(!playerTrans.collider.enabled) //캐릭터 콜라이더가 비활성화 상태이면
			playerTrans.collider.enabled = true;//캐릭터 콜라이더를 활성화 시킵니다.

		movePos.x -= playerTrans.collider.bounds.extents.x; //movePos 변수에는 캐릭터의 x위치에서 캐릭터 콜라이더 x 범위의 절반을 뺀 값을 할당합니다.

		playerTrans.collider.enabled = isTempEnableCollider; //저장해 두었던 콜라이더 활성화 여부값을 실제 캐릭터 콜라이더에 적용시킵니다.

		Vector3 movePosUIPos = PlayerInfoUI.WorldToUIPosition( movePos , this.transform , 0f );//위에서 가공한 movePos 값을 UI포지션으로 변경하여 movePosUIPos에 저장합니다.

		// The UI distance from the character's centre to its left edge at half the collider width,
		// plus offsetX.
		float allOffsetX = movePosUIPos.x - originPos.x + this.offsetX; //보정해 주어야할 실제 x값을 구해줍니다. 해당 캐릭터 정보 UI를 캐릭터 정중앙에 위치시키기 위함.
		
		originPos.x += allOffsetX; //실제 캐릭터 정보 UI의 x위치에 보정해 주어야할 실제 x값을 더해줍니다.
		// The vertical position is fixed to offsetY rather than following the character's height
		// on screen.
		originPos.y = this.offsetY; //실제 캐릭터 정보 UI의 y위치를 offsetY 값으로 설정합니다.
		
		this.transform.localPosition = originPos; //캐릭터 정보의 로컬포지션을 originPos 값으로 변경합니다.
	}
}
