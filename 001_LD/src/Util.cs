/*
 * Static helpers for Unity scene objects and game rules: recursive operations on a GameObject tree
 * (destroying children, render queue, layer, reparenting), reflection field access and a
 * seconds-since-origin clock. Most of the rest combines rows read through TableManager with
 * account state held by the GameManager singleton's NetdataManager. From these it produces stat
 * values, grade visuals, stash-capacity checks and stage or dungeon access decisions. The
 * equipment overloads for LD.Character and LD.Opponent.Character find the grade and level (or the
 * advance grade) and forward to one int-based calculator. The jewel stash check can open a buy
 * popup, and confirming it sends an inventory-add request whose reply is handled by
 * JewelInventoryAdd.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

public partial class Util {

    protected static ResourceSheet kVariationFontSheet;

    /// <summary>
    /// Reference point for NowUnixTime: 1970-01-01 at 09:00, with no DateTimeKind, which is
    /// subtracted from the local DateTime.Now.
    /// </summary>
    private static DateTime origin = new DateTime(1970, 1, 1, 9, 0, 0, 0);
    private static List<int> EvolAblePartList = new List<int>();

    /// <summary>
    /// Destroys every child of go. The deferred path goes through NGUITools.Destroy, and the
    /// immediate path uses GameObject.DestroyImmediate.
    /// </summary>
    public static void RemoveAllChild(GameObject go, bool isImmediate = false) {
        if (isImmediate == false) {
            // The child count is read once, before any destroy call, so the loop runs exactly that
            // many times and always targets the child at index 0.
            for (int i = go.transform.childCount, loop = 0; loop < i; ++loop) {
                NGUITools.Destroy(go.transform.GetChild(0).gameObject);
            }
        }
        else {
            // DestroyImmediate removes the child at once, so childCount shrinks on each pass and
            // the loop stops when no children remain.
            while (go.transform.childCount != 0) {
                GameObject.DestroyImmediate(go.transform.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// Reads a field by name through Type.GetField, which with default binding finds only public
    /// fields. It returns null when no such field exists, and that result looks the same as a field
    /// whose value is null.
    /// </summary>
    static public object GetValue(System.Object obj, string fieldName)
    {
        FieldInfo field = obj.GetType().GetField(fieldName);
        if (field == null)
        {
            return null;
        }
        return field.GetValue(obj);
    }

    /// <summary>
    /// Writes a public field by name. There is no null check on fi, so a name with no matching
    /// field throws a NullReferenceException.
    /// </summary>
    static public void SetValue(System.Object obj, string fieldName, System.Object setValue)
    {
        var fi = obj.GetType().GetField(fieldName);
        fi.SetValue(obj,setValue);
    }

    /// <summary>
    /// Sets the render queue on this object's material, then recurses into the children with
    /// renderQueue + 1. Siblings therefore share a value and each level of depth draws one step
    /// later. For example, a root at 3000 gives its children 3001 and its grandchildren 3002.
    /// Reading Renderer.material gives the object its own material instance.
    /// </summary>
    public static void SetRenderQueue(GameObject go, int renderQueue)
    {
        if (go.transform.gameObject.renderer != null && go.transform.gameObject.renderer.material != null) {
            go.gameObject.renderer.material.renderQueue = renderQueue;
        }

        for (int i = 0; i < go.transform.childCount; ++i) {
            SetRenderQueue(go.transform.GetChild(i).gameObject, renderQueue + 1);            
        }
    }

    public static void SetLayer(GameObject go, string layer) {
        // Converts the layer name to its index with LayerMask.NameToLayer, then applies the int
        // overload to the whole tree.
        Util.SetLayer(go, LayerMask.NameToLayer(layer));
    }

    /// <summary>
    /// Assigns the layer to go and then, depth first, to every descendant.
    /// </summary>
    public static void SetLayer(GameObject go, int layer) {
        go.layer = layer;

        Transform Ts = go.transform;
        for (int i = 0, imax = Ts.childCount; i < imax; ++i) {
            var childGO = Ts.GetChild(i);
            SetLayer(childGO.gameObject, layer);
        }
    }

    /// <summary>
    /// Destroys every component of the given type on go itself through ResourceManager.Destroy.
    /// GetComponents also matches derived types, and children are not touched.
    /// </summary>
    public static void RemoveComponents(GameObject go, Type type) {
        var components = go.GetComponents(type);
        foreach (var comp in components) {
            ResourceManager.Destroy(comp);
        }
    }

    /// <summary>
    /// Same as RemoveComponents, but goes through ResourceManager.DestroyImmediate.
    /// </summary>
    public static void RemoveComponentsImmediate(GameObject go, Type type) {
        var components = go.GetComponents(type);
        foreach (var comp in components) {
            ResourceManager.DestroyImmediate(comp);
        }
    }

    public static int NowUnixTime() {
        // Whole seconds since origin, floored and cast to int. For example, 90.7 seconds after
        // origin gives 90.
        return (int)Math.Floor((DateTime.Now - origin).TotalSeconds);
    }

    /// <summary>
    /// Reparents child under parent, then resets the local position and rotation and applies the
    /// given scale. The parent is set first so that these local values are relative to the new
    /// parent. Finally the parent's layer is copied to the child and all of its descendants.
    /// </summary>
    public static void AttatchChild(GameObject child, GameObject parent, Vector3 scale) {
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = scale;
        Util.SetLayer(child, parent.layer);
    }
    #region 장비 파츠 데이터 관련
    //파츠 장비 타입에 따른 능력치 연산값 참조
    public static int GetEquipPartDataStatValue(LDCharacterProperty characterData, string statC)
    {
        // Maps a stat code to the matching _C value of characterData.
        if (string.IsNullOrEmpty(statC))
        {
            return 0; //현재 파츠는 정보가 없음. 0 리턴
        }
        // The match is exact and case-sensitive. For example, "atk" or any other unlisted code
        // falls to the default and gives 0.
        switch(statC)
        {
            case "ATK":
                return characterData.ATK_C;
            case "DEF":
                return characterData.DEF_C;
            case "HP":
                return characterData.HP_C;
            case "MP":
                return characterData.MP_C;
            case "SPC":
                return characterData.SPC_C;
            case "SPR":
                return characterData.SPR_C;
            default:
                return 0;
        }
    }

    //파츠 장비 데이터 계산값 참조
    public static float GetEquipPartDataResultValue(LD.Character characterInfo, int partsCategory, int statValue, int upgradeIndex)
    {
        // The items dictionary is keyed by the category number as a string, so category 3 is
        // looked up as "3".
        if (characterInfo.items.ContainsKey(partsCategory.ToString()))
        {
            //해당 장비를 가지고 있는 경우
            return GetEquipPartDataResultValue(partsCategory, statValue, upgradeIndex, characterInfo.items[partsCategory.ToString()].grade,
                characterInfo.items[partsCategory.ToString()].level);
        }
        else
        {
            //해당 장비를 가지고 있지 않음. 등급과 레벨 1로 계산
            return GetEquipPartDataResultValue(partsCategory, statValue, upgradeIndex, 1, 1);            
        }        
    }

    //파츠 장비 데이터 계산값 참조
    public static float GetEquipPartDataResultValue(LD.Opponent.Character characterInfo, int partsCategory, int statValue, int upgradeIndex)
    {
        // Same lookup and fallback as the LD.Character overload, applied to the opponent's items.
        if (characterInfo.items.ContainsKey(partsCategory.ToString()))
        {
            //해당 장비를 가지고 있는 경우
            return GetEquipPartDataResultValue(partsCategory, statValue, upgradeIndex, characterInfo.items[partsCategory.ToString()].grade,
                characterInfo.items[partsCategory.ToString()].level);
        }
        else
        {
            //해당 장비를 가지고 있지 않음. 등급과 레벨 1로 계산
            return GetEquipPartDataResultValue(partsCategory, statValue, upgradeIndex, 1, 1);
        }
    }

    /// <summary>
    /// Result = the Value of the Equipment_Status row for (category, stat, grade), plus the
    /// UpgradeValue of the ItemUpgradeValue row for (upgradeIndex, level) when level &gt; 0. For
    /// example, a base of 10 and an upgrade row of 4 give 14, and level 0 gives 10.
    /// </summary>
    public static float GetEquipPartDataResultValue(int partsCategory, int statValue, int upgradeIndex, int grade, int level)
    {
        float returnValue = 0;
        RowDataContainer.Equipment_Status.DataSegment equipmentData = TableManager.GetPartStatus(partsCategory, statValue, grade);
        returnValue = equipmentData.Value; //장비 등급에 따른 기본 수치적용
        if (level > 0)
        {
            //장비 레벨에 따른 추가 수치 적용
            RowDataContainer.ItemUpgradeValue.DataSegment upgradeValue = TableManager.GetItemUpgradeValueByUpgradeIndex(upgradeIndex, level);
            // When there is no upgrade row, the base value is kept instead of failing.
            if (upgradeValue != null)
            {
                returnValue += upgradeValue.UpgradeValue;
            }
        }
        return returnValue;
    }
    #endregion

    #region NGUI 손대지 않은 클래스에 대한 data속성 반영
    /// <summary>
    /// Builds an NGUI inline color tag from the row's Red, Green and Blue, each written as two
    /// uppercase hex digits. For example, 255, 128, 0 gives "[FF8000]".
    /// </summary>
    public static string GetNGUILabelColorByItemColorData(RowDataContainer.ItemColor.DataSegment ItemColorData)
    {
        string colorString = string.Format("[{0:X2}{1:X2}{2:X2}]", ItemColorData.Red, ItemColorData.Green, ItemColorData.Blue);
        return colorString;
    }
    #endregion

    #region 장비 등급에 대한 설정
    /// <summary>
    /// 아이템 등급 아이템에 대한 에지 색상을 지정
    /// </summary>
    /// <param name="squre">정사각형 형태의 대표 배경</param>
    /// <param name="edgeArr">테두리 형태의 배경 배열. upper,under 1,0 순서를 지킬 것.</param>
    /// <param name="advance">아이템 등급</param>
    public static void SetAdvanceSprite(UISprite squre, UISprite[] edgeArr, int advance)
    {
        // The value -1 hides the square and every non-null edge, then returns without changing any
        // color or icon.
        if (advance == -1) //-1인 경우, 숨김 처리
        {
            if (squre != null)
            {
                squre.gameObject.SetActive(false);
            }
            for (int i = 0; edgeArr != null && i < edgeArr.Length; i++)
            {
                if (edgeArr[i] != null)
                {
                    edgeArr[i].gameObject.SetActive(false);
                }
            }
            return; //처리 끝
        }
        // Any other value below 1, such as 0 or -5, is treated as grade 1.
        if (advance < 1)
        {
            advance = 1; //1보다 낮은 경우 보정 처리                    
        }
        // When there is no grade row, selectItemColor stays null. The square is then left in its
        // previous state and the edge loop is skipped.
        RowDataContainer.Equipment_Grade.DataSegment GradeData = TableManager.GetEquipmentGradeByGrade(advance);
        //정사각형 형태의 배경 처리
        RowDataContainer.ItemColor.DataSegment selectItemColor = GradeData == null ? null : TableManager.GetItemColorByID(GradeData.BGColor);
        // The square is only activated and colored when a color row is found. Otherwise its active
        // state and color are left as they were.
        if (squre != null && selectItemColor != null)
        {
            squre.gameObject.SetActive(true);
            squre.color = GetItemColor(selectItemColor);
        }

        //에지 배경 처리
        if (edgeArr != null && GradeData != null)
        {
            // Every non-null edge gets the same treatment. LineImageType 0 hides it, 1 and 2 show
            // it with different edge icons, and any other value leaves its state and icon
            // unchanged.
            for (int i = 0; i < edgeArr.Length; i++)
            {
                if (edgeArr[i] == null)
                {
                    continue;
                }
                //노출 없음 처리
                if (GradeData.LineImageType == 0)
                {
                    edgeArr[i].gameObject.SetActive(false);
                }
                //일반 에지 처리
                if (GradeData.LineImageType == 1)
                {
                    edgeArr[i].gameObject.SetActive(true);
                    Singleton<GameManager>.instance.UIManager.SetIcon(edgeArr[i], "equpment_edge_01");
                }
                //고급 에지 처리
                if (GradeData.LineImageType == 2)
                {
                    edgeArr[i].gameObject.SetActive(true);
                    Singleton<GameManager>.instance.UIManager.SetIcon(edgeArr[i], "equpment_edge_02");
                }
            }
        }
    }

    /// <summary>
    /// Builds a colored "+N" grade label for an NGUI label. It passes the color tag, "+",
    /// GradeText2 and the NGUI color-closing tag "[-]" to Variable.GetString.
    /// </summary>
    public static string GetItemAdvanceString(int itemAdvance)
    {
        RowDataContainer.Equipment_Grade.DataSegment equipmentGradeData = TableManager.GetEquipmentGradeByGrade(itemAdvance);
        RowDataContainer.ItemColor.DataSegment itemColorData = equipmentGradeData == null ? null : TableManager.GetItemColorByID(equipmentGradeData.BGColor);
        // Returns an empty string when the grade row or its color row is missing, or when
        // GradeText2 is "0".
        if (equipmentGradeData == null || itemColorData == null || equipmentGradeData.GradeText2 == "0")
        {
            return string.Empty;
        }
        return Variable.GetString(new string[]
        {
            GetNGUILabelColorByItemColorData(itemColorData), "+", equipmentGradeData.GradeText2, "[-]"
        });
    }
    #endregion
    #region 장비 강화등급에 대한 설정
    /// <summary>
    /// Returns Value2 of the Equipment_Status row. If GetPartStatus yields null or throws, reading
    /// the value fails, the catch logs the message, and 0 is returned.
    /// </summary>
    public static float GetEquipAdvanceDataResultValue(int partsCategory, int statValue, int grade)
    {
        float returnValue = 0;
        RowDataContainer.Equipment_Status.DataSegment equipmentData;
        try
        {
            equipmentData = TableManager.GetPartStatus(partsCategory, statValue, grade);
            returnValue = equipmentData.Value2;
        }
        catch(Exception e)
        {
            Debug.LogError(string.Format("GetEquipAdvanceDataResultValue : {0}", e.Message));
        }
        return returnValue;
    }

    //캐릭터 정보에 따른 장비 강화 수치 합산 출력
    public static float GetEquipAdvanceResultValue(LD.Character characterInfo, int partsCategory, int statValue)
    {
        // An itemAdvance of 0 is looked up as grade 1. Every other value, including negative ones,
        // is passed through unchanged.
        int equipAvanceGrade = characterInfo.itemAdvance == 0 ? 1 : characterInfo.itemAdvance;
        return GetEquipAdvanceDataResultValue(partsCategory, statValue, equipAvanceGrade);
    }

    public static float GetEquipAdvanceResultValue(LD.Opponent.Character characterInfo, int partsCategory, int statValue)
    {
        // Same advance-grade rule as the LD.Character overload, applied to an opponent.
        int equipAvanceGrade = characterInfo.itemAdvance == 0 ? 1 : characterInfo.itemAdvance;
        return GetEquipAdvanceDataResultValue(partsCategory, statValue, equipAvanceGrade);
    }
    #endregion

    #region 소망의 보석 데이터 출력
    /// <summary>
    /// Hides spriteGO when no EnchantAbility row exists for index. Otherwise it shows the object
    /// and sets the row's Image as the icon of its UISprite.
    /// </summary>
    public static void SetEnchantAbilityIconSprite(int index, GameObject spriteGO)
    {
        RowDataContainer.EnchantAbility.DataSegment enchantAbilityData = TableManager.GetEnchantAbilityByIndex(index);
        if (enchantAbilityData == null)
        {
            spriteGO.SetActive(false);
            return;
        }

        spriteGO.SetActive(true);
        //아이콘 출력
        Singleton<GameManager>.instance.UIManager.SetIcon(spriteGO.GetComponent<UISprite>(), enchantAbilityData.Image);
    }
    #endregion

    #region About Stash Overlap

    /// <summary>
    /// Spirit stash capacity check, with a popup on failure. When IsAbleOverlap is true, it fails
    /// once the stash is full (count &gt;= limit) and ignores AddToSize. When it is false, it fails
    /// when count + AddToSize exceeds the limit. For example, with limit 50 and count 48, adding 3
    /// gives 51 and fails, while adding 2 gives 50 and passes.
    /// </summary>
    public static bool CheckSpiritEnoughStash(bool IsAbleOverlap = true, int AddToSize = 0)
    {
        int LimitStashSize = Singleton<GameManager>.instance.NetdataManager.GetAccLimitSpiritSize();
        int NowStashSize = Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList().Count;
        
        if (IsAbleOverlap && LimitStashSize <= NowStashSize)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Spirit_Stash_Max");
            return false;
        }

        if (!IsAbleOverlap && LimitStashSize < NowStashSize + AddToSize)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Spirit_Stash_Max");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the same thresholds as the spirit check, but a failure offers a stash expansion.
    /// MaxStashSize, from the fixed-value table, caps that expansion. If the limit already meets
    /// the cap, only a max message is shown. Otherwise a buy popup shows the price of the expansion
    /// product.
    /// </summary>
    public static bool CheckJewelEnoughStash(bool IsAbleOverlap = true, int AddToSize = 0)
    {
        int LimitStashSize = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel();
        int MaxStashSize = (int)TableManager.GetFixCByParameter("MAX_JEWEL_INVEN_SIZE").Value;
        int NowStashSize = Singleton<GameManager>.instance.NetdataManager.GetAccJewelList().Count;

        if (IsAbleOverlap)
        {
            if (LimitStashSize <= NowStashSize)
            {
                // The first goods row in the JEWEL_INVENTORY_ADD category is used as the expansion
                // product. An empty category throws here.
                RowDataContainer.Goods.DataSegment dataSegment = TableManager.GetGoodsByCategory(GOODS_CATEGORY.JEWEL_INVENTORY_ADD)[0];
                int Price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(dataSegment);
                if (MaxStashSize <= LimitStashSize)
                {
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Jewel_Stash_Max", new object[] { NowStashSize, LimitStashSize });
                }
                else
                {
                    Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Not_Enough_Jewel_Stash", dataSegment.Currency, Price,
                        new object[] { NowStashSize, LimitStashSize }, () =>
                        {
                            // The request is only built and sent when the player confirms the
                            // purchase, and its response is handled by JewelInventoryAdd.
                            LD.EFInventoryAdd.Req request = new LD.EFInventoryAdd.Req();
                            request.type = 5;
                            request.SetCallBack(JewelInventoryAdd);
                            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request);
                        }
                        );
                }
                // Returns false right away, whatever the player picks. A completed purchase is
                // reported later, only through the UpdateJewelInvenCount event.
                return false;
            }

            return true;
        }

        // Non-overlap mode fails when count + AddToSize exceeds the limit, using the same popups
        // as above.
        if (LimitStashSize < NowStashSize + AddToSize)
        {
            RowDataContainer.Goods.DataSegment dataSegment = TableManager.GetGoodsByCategory(GOODS_CATEGORY.JEWEL_INVENTORY_ADD)[0];
            int Price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(dataSegment);
            if (MaxStashSize <= LimitStashSize)
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Jewel_Stash_Max", new object[] { NowStashSize, LimitStashSize });
            }
            else
            {
                Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Not_Enough_Jewel_Stash", dataSegment.Currency, Price,
                    new object[] { NowStashSize, LimitStashSize }, () =>
                    {
                        LD.EFInventoryAdd.Req request = new LD.EFInventoryAdd.Req();
                        request.type = 5;
                        request.SetCallBack(JewelInventoryAdd);
                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request);
                    }
                    );
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Handles the inventory-add reply. It decodes the JSON, stores the returned asset info and the
    /// new jewel limit, and only then fires UpdateJewelInvenCount, so listeners read the updated
    /// limit.
    /// </summary>
    public static void JewelInventoryAdd(string data)
    {
        LD.EFInventoryAdd.Ack ack = NJson.Decode<LD.EFInventoryAdd.Ack>(data);
        
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
        Singleton<GameManager>.instance.NetdataManager.SetAccLimitJewel(ack.size);

        EventListener.TriggerEvent("UpdateJewelInvenCount");
    }

    #endregion

    #region 소망의 보석 능력치 표시
    //소망의 보석 subability연산값 참조
    public static float GetJewelDataSubResultValue(RowDataContainer.EnchantStatus.DataSegment enchantStatusData, int grade, int level, int superGrade)
    {
        // Sub value = SubAbility_Value, plus the ItemUpgradeValue row for (SubUpgradeIndex, grade)
        // when grade > 0, plus SuperSubPlus[superGrade - 1]. For example, base 5, an upgrade row
        // of 2 and superGrade 2 with SuperSubPlus[1] = 1 give 8.
        float returnValue = 0;
        returnValue = enchantStatusData.SubAbility_Value;
        if (grade > 0)
        {
            RowDataContainer.ItemUpgradeValue.DataSegment upgradeValue = TableManager.GetItemUpgradeValueByUpgradeIndex(enchantStatusData.SubUpgradeIndex, grade);
            if (upgradeValue != null)
            {
                returnValue += upgradeValue.UpgradeValue;
            }
        }
        // Only super grades 1 to 5 add a bonus, mapped to indexes 0 to 4. Any other value adds
        // nothing.
        if (0 < superGrade && superGrade <= 5)
        {
            returnValue += enchantStatusData.SuperSubPlus[superGrade - 1];
        }
        return returnValue;
    }

    //소망의 보석 주능력치 연산값 참조
    public static float GetJewelDataMainResultValue(RowDataContainer.EnchantStatus.DataSegment enchantStatusData, int grade, int level, int superGrade)
    {
        // Combines grade and level at 5 steps per grade. Grade 2, level 3 gives (1 * 5) + 3 = 8,
        // and grade 1, level 0 gives 0, which skips the lookup. This value is the second key of
        // the lookup; the row's UpgradeIndex is the first.
        int upgradeIndex = ((grade - 1) * 5) + level;
        float returnValue = 0;
        returnValue = enchantStatusData.Ability_Value;
        if (upgradeIndex > 0)
        {
            RowDataContainer.ItemUpgradeValue.DataSegment upgradeValue = TableManager.GetItemUpgradeValueByUpgradeIndex(enchantStatusData.UpgradeIndex, upgradeIndex);
            if (upgradeValue != null)
            {
                returnValue += upgradeValue.UpgradeValue;
            }
        }
        // Same super-grade rule as the sub value, using SuperMainPlus.
        if (0 < superGrade && superGrade <= 5)
        {
            returnValue += enchantStatusData.SuperMainPlus[superGrade - 1];
        }
        return returnValue;
    }
    //소망의 보석에 따른 추가스탯 참조
    public static float GetJewelDataAddStatResultValue(RowDataContainer.EnchantAbility.DataSegment enchantAbilityData, int jewelSuperGrade = 0)
    {
        // Returns StatusValue plus SuperOptionPlus[jewelSuperGrade - 1] for super grades 1 to 5.
        // The default of 0 returns the base value alone.
        if (0 < jewelSuperGrade && jewelSuperGrade <= 5)
        {
            int superOption = jewelSuperGrade - 1;
            return enchantAbilityData.StatusValue + enchantAbilityData.SuperOptionPlus[superOption];
        }
        return enchantAbilityData.StatusValue;
    }
    #endregion

    #region 아이템 
    /// <summary>
    /// Returns a new LD.Item with only idx and count copied. Any other field keeps the default set
    /// by the LD.Item constructor.
    /// </summary>
    static public LD.Item DeepCopyClass(LD.Item item)
    {
        LD.Item returnValue = new LD.Item();
        returnValue.idx = item.idx;
        returnValue.count = item.count;
        return returnValue;
    }
    #endregion

    #region 던전 or 스테이지 관련 함수
    /// <summary>
    /// The table rows are copied into a new list before sorting, so the table's own order is not
    /// changed. The method returns the DungeonID after the given one in ascending order. For
    /// example, rows 3, 1, 2 sort to 1, 2, 3, so input 2 gives 3. Input 3, or an ID not found,
    /// returns the input unchanged.
    /// </summary>
    static public long GetNextDungeonID(long dungeonID, int type)
    {
        List<RowDataContainer.DungeonInfo.DataSegment> dataList = new List<RowDataContainer.DungeonInfo.DataSegment>(TableManager.GetDungeonInfoByType(type));
        dataList.Sort((RowDataContainer.DungeonInfo.DataSegment a, RowDataContainer.DungeonInfo.DataSegment b) =>
        {
            return a.DungeonID.CompareTo(b.DungeonID);
        });

        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].DungeonID == dungeonID)
            {
                if (i + 1 < dataList.Count)
                {
                    return dataList[i + 1].DungeonID;
                }
            }
        }
        return dungeonID;
    }
    #endregion

    #region 클랜 스테이지, 노말 스테이지 관련 함수
    static public bool OpenClanStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
    {
        // True only when the clan stage map holds this StageID with state 1.
        if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(stageData.StageID) &&
            Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages[stageData.StageID].state == 1) // cleared
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts the stage rows of a dungeon, or returns -1 when the table returns null. Because -1
    /// never equals a record's stage count, the callers' "fully cleared" comparisons fail for
    /// unknown dungeons.
    /// </summary>
    static public int MaxStageCount(long DungeonID)
    {
        RowDataContainer.StageInfo.DataSegment[] dataList = TableManager.GetStageInfoByDungeonID(DungeonID);
        if (dataList == null)
        {
            return -1;
        }
        return dataList.Length;
    }

    static public bool EnterAbleDungeonCheck(long dungeonID)
    {
        // A dungeon with an account record is always enterable. Without a record, it is enterable
        // when the record for dungeonID - 1 has as many stages as that dungeon's table count. For
        // example, dungeon 4 at 10 of 10 stages opens dungeon 5.
        if (Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(dungeonID) == false)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(dungeonID - 1) &&
                Singleton<GameManager>.instance.NetdataManager.GetDungeon()[dungeonID - 1].stages.Count == MaxStageCount(dungeonID - 1))
            {
                return true;
            }
            // The first row returned for type 1 is also enterable without any record.
            if (TableManager.GetDungeonInfoByType(1)[0].DungeonID == dungeonID)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    static public bool EnterAbleClanStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
    {
        // True for the stage with order 1 at difficulty 1, for any StageID up to a nonzero
        // clearIdx, and for exactly clearIdx + 1.
        if ((stageData.StageOrder == 1 && stageData.StageDifficulty == 1)
            || (Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx != 0 && Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx >= stageData.StageID)
            || (Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx + 1 == stageData.StageID))
        {
            return true;
        }

        // When clearIdx + 1 has no stage row, the first stage of the dungeon after the cleared
        // stage's dungeon (its DungeonID + 1) is allowed. For example, if 1005 is cleared and 1006
        // is missing, and that next dungeon starts at 2001, then 2001 is enterable.
        if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx != 0)
        {
            RowDataContainer.StageInfo.DataSegment lastStageData = TableManager.GetStageInfoByStageID(Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx + 1);
            if (lastStageData == null)
            {
                //end stage : next stage is new dungeon
                RowDataContainer.StageInfo.DataSegment clearStage = TableManager.GetStageInfoByStageID(Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx);
                RowDataContainer.StageInfo.DataSegment[] nextStageArr = TableManager.GetStageInfoByDungeonID(clearStage.DungeonID + 1);
                if (nextStageArr != null && nextStageArr[0].StageID == stageData.StageID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    static public bool EnterAbleStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
    {
        // Dispatches on the dungeon type: NORMAL, TOWER and WEEKLY each have their own check, and
        // every other type returns false. A dungeon row must exist, because Type is read without a
        // null check.
        RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID);
        if (dungeonData.Type == GAME_MODE.NORMAL)
        {
            return Util.EnterAbleNormalStageCheck(stageData);
        }
        else if (dungeonData.Type == GAME_MODE.TOWER)
        {
            return Util.EnterAbleHeroStageCheck(stageData);
        }
        else if (dungeonData.Type == GAME_MODE.WEEKLY)
        {
            return Util.EnterAbleWeeklyStageCheck(stageData);
        }
        return false;
    }

    static public bool EnterAbleHeroStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
    {
        // A nonzero Need_Stage must already be first-cleared. 0 means there is no prerequisite.
        RowDataContainer.DungeonInfo.DataSegment dungeonInfo = TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID);
        if (dungeonInfo != null)
        {

            if (dungeonInfo.Need_Stage != 0 && Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(dungeonInfo.Need_Stage) == false)
            {
                return false;
            }
        }

        Dictionary<long, LD.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();

        // This week's daily stages at the stage's difficulty. Each row's Value is compared with a
        // DungeonID.
        RowDataContainer.DailyStage.DataSegment[] dailyStages = TableManager.GetDailyStageByWeekAndDifficulty(
            Singleton<GameManager>.instance.NetdataManager.GetWeekID(), stageData.StageDifficulty);

        for (int i = 0; i < dailyStages.Length; i++)
        {
            if (stageData.DungeonID == dailyStages[i].Value)
            {
                RowDataContainer.StageInfo.DataSegment[] dungeonStages = TableManager.GetStageInfoByDungeonID(stageData.DungeonID);
                // Enterable when the tower record's clearIdx + 1 >= StageID (for example, clearIdx
                // 3004 opens stages up to 3005). With no record, only the dungeon's first stage at
                // difficulty 1 is enterable.
                if ((towerDic.ContainsKey(stageData.DungeonID) && towerDic[stageData.DungeonID].clearIdx + 1 >= stageData.StageID) ||
                    (!towerDic.ContainsKey(stageData.DungeonID) && stageData.StageDifficulty == 1 && dungeonStages[0].StageID == stageData.StageID))
                {
                    return true;
                }

                // At a higher difficulty, the dungeon's first stage also opens once the same
                // attribute's dungeon one difficulty lower is fully cleared. The last element of
                // its stage rows is taken as the final StageID.
                if (stageData.StageDifficulty != 1)
                {
                    RowDataContainer.DailyStage.DataSegment prevDailyStageData = TableManager.GetDailyStageByAttributeAndDifficulty(
                            Singleton<GameManager>.instance.NetdataManager.GetWeekID(), dailyStages[i].Attribute, dailyStages[i].Difficulty - 1);

                    RowDataContainer.StageInfo.DataSegment[] prevLastStage = TableManager.GetStageInfoByDungeonID(prevDailyStageData.Value);
                    if (towerDic.ContainsKey(prevDailyStageData.Value) && towerDic[prevDailyStageData.Value].clearIdx == prevLastStage[prevLastStage.Length - 1].StageID
                        && dungeonStages[0].StageID == stageData.StageID)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    static public bool EnterAbleWeeklyStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
    {
        // Blocked while the tutorial keeps the weekly dungeon button unusable.
        if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.WEEKLY_DUNGEON_BUTTON))
        {
            return false;
        }

        // Only the first type 3 row for the current week is compared, and its Value must equal the
        // stage's DungeonID.
        List<RowDataContainer.DailyStage.DataSegment> result = TableManager.GetDailyStageByTypeAndAvailable_Day(3, Singleton<GameManager>.instance.NetdataManager.GetWeekID());
        if (result.Count == 0)
        {
            return false;
        }

        if (stageData.DungeonID == result[0].Value)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans the account's NORMAL dungeon records and keeps the highest DungeonID. Any record for
    /// the stage's own dungeon returns true at once. With no normal records, only dungeon 1 is
    /// allowed. Otherwise it allows highest + 1, but only if the highest is fully cleared. For
    /// example, with dungeon 4 at 10 of 10 stages, dungeon 5 is allowed; at 9 of 10 it is not.
    /// </summary>
    static public bool EnterAbleNormalDungeonCheck(RowDataContainer.StageInfo.DataSegment stageData)
    {
        if (stageData == null)
        {
            return false;
        }

        long lastClearDungeon = -1;
        foreach (LD.Dungeon data in Singleton<GameManager>.instance.NetdataManager.GetDungeon().Values)
        {
            RowDataContainer.DungeonInfo.DataSegment dungeonInfo = TableManager.GetDungeonInfoByDungeonID(data.dgIdx);
            if (dungeonInfo != null && dungeonInfo.Type == GAME_MODE.NORMAL)
            {
                if (lastClearDungeon < dungeonInfo.DungeonID)
                {
                    lastClearDungeon = dungeonInfo.DungeonID;
                }

                if (stageData.DungeonID == data.dgIdx) //클리어한 던전과 동일
                {
                    return true;
                }
            }
        }
        if (lastClearDungeon == -1)
        {
            //첫 진행 던전
            if (stageData.DungeonID == 1)
            {
                return true;
            }
        }
        else
        {
            if (lastClearDungeon + 1 == stageData.DungeonID && /*현재 깬 던전과 클리어한 던전 + 1 값이 동일*/
                Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(lastClearDungeon).stages.Count == MaxStageCount(lastClearDungeon))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same scan as EnterAbleNormalDungeonCheck, but at stage level. Inside a recorded dungeon,
    /// orders up to the record's stage count are open, and so is the next order while the dungeon
    /// is incomplete. For example, 6 of 10 stages opens orders 1 to 7.
    /// </summary>
    static public bool EnterAbleNormalStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
    {
        if (stageData == null)
        {
            return false;
        }

        long lastClearDungeon = -1;
        foreach (LD.Dungeon data in Singleton<GameManager>.instance.NetdataManager.GetDungeon().Values)
        {
            RowDataContainer.DungeonInfo.DataSegment dungeonInfo = TableManager.GetDungeonInfoByDungeonID(data.dgIdx);
            if (dungeonInfo != null && dungeonInfo.Type == GAME_MODE.NORMAL)
            {
                if (lastClearDungeon < dungeonInfo.DungeonID)
                {
                    lastClearDungeon = dungeonInfo.DungeonID;
                }

                if (stageData.DungeonID == data.dgIdx) //클리어한 던전과 동일
                {
                    if (stageData.StageOrder <= data.stages.Count) //현재 클리어한 스테이지 이하는 처리
                    {
                        return true;
                    }
                    else
                    {
                        // Once the record reaches the dungeon's stage count, no further order
                        // inside it qualifies.
                        if (data.stages.Count != MaxStageCount(stageData.DungeonID)
                            && data.stages.Count + 1 == stageData.StageOrder) //현재 깬 스테이지가 다음 스테이지
                        {
                            return true;
                        }
                    }
                }
            }
        }
        // When there is no normal record, only order 1 of dungeon 1 opens. Otherwise only order 1
        // of the dungeon after the fully cleared highest one.
        if (lastClearDungeon == -1)
        {
            //첫 진행 던전
            if (stageData.DungeonID == 1 && stageData.StageOrder == 1) //첫 던전의 첫 스테이지
            {
                return true;
            }
        }
        else
        {
            if (lastClearDungeon + 1 == stageData.DungeonID && /*현재 깬 던전과 클리어한 던전 + 1 값이 동일*/
                Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(lastClearDungeon).stages.Count == MaxStageCount(lastClearDungeon)
                    && stageData.StageOrder == 1) //현재 깬 스테이지가 다음 스테이지
            {
                return true;
            }
        }
        return false;
    }

    static public bool ClearStageCheck(RowDataContainer.StageInfo.DataSegment stageData, int attribute)
    {
        // Tower stages count as cleared when the dungeon's clearIdx is at least the StageID.
        Dictionary<long, LD.Tower> dungeonInfo = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();

        if (dungeonInfo.ContainsKey(stageData.DungeonID) && dungeonInfo[stageData.DungeonID].clearIdx >= stageData.StageID)
        {
            return true;
        }
        return false;
    }

    static public bool ClearStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
    {
        // A normal stage counts as cleared when its order is within the number of stage records
        // for its dungeon.
        long lastClearDungeon = -1L;
        foreach (LD.Dungeon data in Singleton<GameManager>.instance.NetdataManager.GetDungeon().Values)
        {
            RowDataContainer.DungeonInfo.DataSegment dungeonInfo = TableManager.GetDungeonInfoByDungeonID(data.dgIdx);
            if (dungeonInfo != null && dungeonInfo.Type == GAME_MODE.NORMAL)
            {
                if (lastClearDungeon < dungeonInfo.DungeonID)
                {
                    lastClearDungeon = dungeonInfo.DungeonID;
                }

                if (stageData.DungeonID == data.dgIdx) //클리어한 던전과 동일
                {
                    if (stageData.StageOrder <= data.stages.Count)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 던전 스킵이 가능한지 체크하는 함수 주의! EnterAbleStageCheck와는 다름.
    /// </summary>
    static public bool AbleSkipStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
    {
        // Each mode needs its own proof of a clear. TOWER, WEEKLY and ST_DUNGEON need a 3-star
        // record for the stage, and ST_DUNGEON stores its stages under the StageID as a string.
        RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID);

        switch (dungeonData.Type)
        {
            case GAME_MODE.TOWER:
                //스킵을 위한 스테이지는 3스타 클리어기록이 필요하다
                Dictionary<long, LD.Tower> account = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
                if (account.ContainsKey(stageData.DungeonID) && account[stageData.DungeonID].stages.ContainsKey(stageData.StageID) &&
                    account[stageData.DungeonID].stages[stageData.StageID].stars == 3)
                {
                    return true;
                }
                return false;
            case GAME_MODE.WEEKLY:
                int starCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyStageStarCount(stageData.DungeonID, stageData.StageID);
                if (starCount == 3)
                {
                    return true;
                }
                return false;
            case GAME_MODE.ST_DUNGEON:
                if (Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.stages.ContainsKey(stageData.StageID.ToString()) &&
                   Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.stages[stageData.StageID.ToString()].stars == 3)
                {
                    return true;
                }
                return false;
            case GAME_MODE.GUILD_DUNGEON:
                // For GUILD_DUNGEON, any score entry keyed by the account UID as a string allows
                // skipping, whatever its value.
                LD.EFClanDungeonDetail.Ack data = Singleton<GameManager>.instance.GamedataManager.GetClanDetailInfo();
                Dictionary<string, long> scores = data.scores;
                long uid = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
                if (scores.ContainsKey(uid.ToString()))
                {
                    return true;
                }
                return false;
            default:
                // For other types, it searches the NORMAL records. The StageOrder <= Count check
                // keeps the StageOrder - 1 index inside the record's stage list, and that entry
                // needs 3 stars.
                long lastClearDungeon = -1;
                foreach (LD.Dungeon dungeonRecord in Singleton<GameManager>.instance.NetdataManager.GetDungeon().Values)
                {
                    RowDataContainer.DungeonInfo.DataSegment dungeonInfo = TableManager.GetDungeonInfoByDungeonID(dungeonRecord.dgIdx);
                    if (dungeonInfo != null && dungeonInfo.Type == GAME_MODE.NORMAL)
                    {
                        if (lastClearDungeon < dungeonInfo.DungeonID)
                        {
                            lastClearDungeon = dungeonInfo.DungeonID;
                        }

                        //스킵을 위한 스테이지는 3스타 클리어기록이 필요하다
                        if (stageData.DungeonID == dungeonRecord.dgIdx && stageData.StageOrder <= dungeonRecord.stages.Count &&
                            dungeonRecord.stages[stageData.StageOrder - 1].stars == 3)
                        {
                            return true;
                        }
                    }
                }
                return false;
        }
    }

    /// <summary>
    /// 속성 던전 오픈을 체크하는 함수
    /// </summary>
    public static List<int> GetDailyStageAttributeList()
    {
        // Starts from the attribute list for the server day of the week (DayOfWeek, with Sunday as
        // 0).
        List<int> returnList = TableManager.GetDailyStageInAttributeByAvailable_Day((int)Singleton<GameManager>.instance.NetdataManager.GetServerTime().DayOfWeek);
        List<RowDataContainer.DungeonInfo.DataSegment> result = new List<RowDataContainer.DungeonInfo.DataSegment>();
        result.AddRange(TableManager.GetDungeonInfoByType(GAME_MODE.TOWER));

        for (int i = 0; i < result.Count; i++)
        {
            // Each TOWER row position is mapped to an attribute with positions 0 and 2 swapped: i
            // = 0 removes 3, i = 1 removes 2, i = 2 removes 1, and i = 3 removes 4, but only when
            // that row's Need_Stage is unmet. List.Remove drops only the first match and ignores
            // values that are absent.
            int index = i;

            //서버로 내려오는 순서와 DailyStage.Value의 속성타입 순서가 맞지 않아 (UI에 맞게 정의 되어있음) 
            //자기가 원하는 순서대로 리스트를 만들기 위한 처리
            if (i == 0)
            {
                index = 2;
            }
            if (i == 2)
            {
                index = 0;
            }

            if (result[i].Need_Stage != 0 && Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(result[i].Need_Stage) == false)
            {
                returnList.Remove(index + 1);
            }
        }

        return returnList;
    }

    #endregion
    #region 캐릭터 진화 가능 조건 처리
    //캐릭터 진화가 가능한 캐릭터 판단
    public static bool CharavcterEvolutionAbleAbleCheack(LD.Character charInfo)
    {

        // Evolution needs all of the following: the tutorial allows the button, the detail panel
        // is closed, a next-grade row exists, and the next grade has a nonzero evolution group.
        if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_EVOLUTION_BUTTON))
        {
            return false;
        }

        //캐릭터 상세정보 창이 있는 경우 알림, 버튼 노출 처리 안함
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL) != null)
        {
            return false;
        }
        //다음 진화 정보 확인
        if (TableManager.GetEvolution_GradeByGrade(charInfo.grade + 1) == null)
        {
            return false; //다음 등급 정보가 없으면 false 리턴
        }

        // The property is built for the next grade, grade + 1, because the evolution group and the
        // soul stone count are read for the target grade.
        LDCharacterProperty charProperty = new LDCharacterProperty(charInfo.charGrp, charInfo.grade + 1);
        if (charProperty.Evolution_Group_Index == 0)
        {
            return false; //진화 그룹 인덱스 없으면 false
        }


        // For example, a grade 2 character with 30 soul stones and a grade 3 requirement of 30
        // returns true.
        if (charInfo.soulStone >= TableManager.GetSoulStoneCount(charProperty.Evolution_Group_Index, charInfo.grade + 1))
        {
            return true;
        }

        return false;
    }
    #endregion
}
