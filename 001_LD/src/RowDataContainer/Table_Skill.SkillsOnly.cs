// The second copy of Table_Skill, from Table_Skill.cs (a one-sheet SheetType and a Skills field). The copy in
// DataPreloader_Protobuf.cs, with all 13 sheets, is the one built; this one stays out of every build.
#if TABLE_SKILL_SECOND_COPY
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using ProtoBuf;
    using UnityEngine;

    /// <summary>
    /// 데이터 테이블 시트 구조
    /// </summary>
    [ProtoContract, Serializable]
    public class Table_Skill : TableData
    {
        /// <summary>
        /// Unlike the shop sheet enum, this one has no ProtoContract attribute. GetSheetDataByType
        /// depends only on the member name, for example "Skills".
        /// </summary>
        public enum SheetType
        {
            Skills = 0,
        }

        public virtual SheetData GetSheetDataByType(SheetType enSheetType)
        {
            return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
        }

        // === Original Data === //

        [ProtoMember(1)] // Original Name : Skills, FieldName : Skills
        public Skills Skills;
    }
}
#endif
