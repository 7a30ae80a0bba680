// 스테이지의 속성 정보를 담는 클래스입니다.

using UnityEngine;

/// <summary>
/// Attribute info for a stage.
/// </summary>
public class StageAttributeInfo
{
    public bool			multiAttribute;     //해당던전이 캐릭터 속성 2개를 사용하는지 여부
	public int			tankerAttribute;    //탱커몬스터의 속성
	public int			dealerAttribute;    // 딜러몬스터 속성

}
