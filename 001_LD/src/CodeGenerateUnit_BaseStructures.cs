/*
 * Generates three base classes into one namespace, in this order: ResultDataChunk, a private list
 * of SheetData.DataUnit behind accessors; SheetData, with a nested abstract DataUnit; and
 * TableData, which maps sheet names to SheetData. Generated method bodies are supplied as plain
 * text lines through MethodContentDeclaration. SheetData, DataUnit and TableData are each tagged
 * with protobuf ProtoInclude attributes built from the cache, one per sheet class, per sheet
 * segment class and per table class respectively, so those types can be serialized through their
 * base type.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Reflection;
using RowDataContainer;

public class CodeGenerateUnit_BaseStructures : CodeGenerateUnit
{
    /// <summary>
    /// Chooses which level GenerateProtobufNestAttributes lists: table classes, sheet classes, or
    /// each sheet's data segment class.
    /// </summary>
    public enum NestAttributesKind
    {
        NestType_Table = 0,
        NestType_Sheet,
        NestType_DataSegment,
    }

    public CodeGenerateUnit_BaseStructures()
    {
    }

    public override void RegisterNamespaces()
    {
        // UnityEngine is needed because the generated SetSheetData calls Debug.LogError; the base
        // class then registers its own namespaces.
        ltUsingNamespaces.Add("UnityEngine");

        base.RegisterNamespaces();
    }

    public override bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName)
    {
        kCodeCompileUnit.Namespaces.Add(kCodeNamespace);

        // The bool results are ignored, so a failed declaration does not stop the other two
        // classes and the method still returns true.
        GenerateResultChunkClasses(kCodeNamespace, "ResultDataChunk");
        GenerateSheetClasses(kCodeNamespace, kRowDataCache, "SheetData");
        GenerateTableClasses(kCodeNamespace, kRowDataCache, "TableData");     

        return true;
    }

    public virtual bool GenerateResultChunkClasses(CodeNamespace kCodeNamespace, string strClassName)
    {
        CodeTypeDeclaration kSheetClass = GenerateClassDeclaration(kCodeNamespace, strClassName);
        if (kSheetClass == null)
            return false;

        // The list is private, so generated code outside this class can only reach it through the
        // accessors added below.
        GenerateListField(kSheetClass, "ltDataUnit", typeof(SheetData.DataUnit), MemberAttributes.Private);

        MethodContentDeclaration generator = null;
        {
            generator = new MethodContentDeclaration();
            generator.AddContentLine("            ltDataUnit.Add(kDataUnit);");

            GenerateMethodDeclaration(kSheetClass, "AddDataUnit", typeof(void), 0, MemberAttributes.Public, generator, new MethodParamDeclaration("SheetData.DataUnit", "kDataUnit"));
        }
        {
            generator = new MethodContentDeclaration();
            // No bounds check is emitted here, so an index outside 0..Count-1 throws
            // ArgumentOutOfRangeException in the generated code.
            generator.AddContentLine("            return ltDataUnit[iDataIndex];");

            GenerateMethodDeclaration(kSheetClass, "GetDataUnit", typeof(SheetData.DataUnit), 0, MemberAttributes.Public, generator, new MethodParamDeclaration(typeof(int).ToString(), "iDataIndex"));
        }
        {
            generator = new MethodContentDeclaration();
            generator.AddContentLine("            return ltDataUnit.ToArray();");

            // A rank of 1 turns the return type into SheetData.DataUnit[], which matches the
            // ToArray body.
            GenerateMethodDeclaration(kSheetClass, "GetDataUnitsToArray", typeof(SheetData.DataUnit), 1, MemberAttributes.Public, generator);
        }
        {
            generator = new MethodContentDeclaration();
            // Casting through object lets the generic T compile; at run time a unit that is not a
            // T throws InvalidCastException.
            generator.AddContentLine("            return (T)(object)ltDataUnit[iDataIndex];");

            MethodParamDeclarationPackage kParamPack = new MethodParamDeclarationPackage();
            kParamPack.AddParameter(typeof(int).ToString(), "iDataIndex");
            kParamPack.AddTypeParameter("T");

            // The package carries both the int parameter and the type parameter T, so the
            // generated method is generic.
            GenerateMethodDeclaration(kSheetClass, "GetDataUnitByType", "T", 0, MemberAttributes.Public, generator, kParamPack);
        }
        {
            generator = new MethodContentDeclaration();
            generator.AddContentLine("            List<T> ltTypeDataUnits = new List<T>();");
            generator.AddContentLine("            foreach (SheetData.DataUnit kDataUnit in ltDataUnit.ToArray())");
            generator.AddContentLine("                ltTypeDataUnits.Add((T)(object)kDataUnit);");
            generator.AddContentLine(string.Empty);
            generator.AddContentLine("            return ltTypeDataUnits.ToArray();");

            // This generic method takes no ordinary parameters, only the type parameter T, and
            // returns T[] through the rank of 1.
            GenerateMethodDeclarationWithTypeParams(kSheetClass, "GetDataUnitsToArrayByType", "T", 1, MemberAttributes.Public, generator, new MethodTypeParamDeclaration("T"));
        }
        {
            generator = new MethodContentDeclaration();
            generator.AddContentLine("            return ltDataUnit.Count;");

            GenerateMethodDeclarationWithTypeParams(kSheetClass, "GetDataUnitCount", typeof(int), 0, MemberAttributes.Public, generator);
        }

        return true;
    }

    /// <summary>
    /// Walks the tables in cache order and numbers tags consecutively from iStartMetaIndex. With a
    /// start of 100, table A holding sheets S1 and S2, and table B holding S3, the Sheet kind gives
    /// 100 S1, 101 S2, 102 S3, and the Table kind gives 100 A, 101 B. Because protobuf identifies
    /// subtypes by these tags, adding or reordering tables or sheets in the cache shifts the
    /// numbers.
    /// </summary>
    public virtual ClassAttributeDeclaration[] GenerateProtobufNestAttributes(NestAttributesKind enNestType, RowDataCache kRowDataCache, int iStartMetaIndex)
    {
        int iMetaTagIndex = iStartMetaIndex;
        List<ClassAttributeDeclaration> ltAttributes = new List<ClassAttributeDeclaration>();

        foreach (RowDataCache.RowTableData kTableData in kRowDataCache.GetRowTableDatasToArray())
        {
            if (enNestType == NestAttributesKind.NestType_Table)
            {
                // The string array holds the attribute name first, then its argument text, which
                // is written out as given.
                ltAttributes.Add(new ClassAttributeDeclaration(
                    new string[] { "ProtoInclude",
                     iMetaTagIndex++.ToString() + ", typeof(" + CodeConfiguration.strContainerNamespace + "." + kTableData.strTableName + ")" }));
            }
            else
            {
                // For both the Sheet and DataSegment kinds, every sheet of every table gets
                // exactly one attribute, so the two lists have the same length and the same order.
                foreach (RowDataCache.RowSheetData kSheet in kTableData.GetRowSheetDatasToArray())
                {
                    if (enNestType == NestAttributesKind.NestType_Sheet)
                    {
                        ltAttributes.Add(new ClassAttributeDeclaration(
                            new string[] { "ProtoInclude",
                             iMetaTagIndex++.ToString() + ", typeof(" + CodeConfiguration.strContainerNamespace + "." + kSheet.strSheetName + ")" }));
                    }
                    else if (enNestType == NestAttributesKind.NestType_DataSegment)
                    {
                        ltAttributes.Add(new ClassAttributeDeclaration(
                            new string[] { "ProtoInclude",
                             iMetaTagIndex++.ToString() + ", typeof(" + CodeConfiguration.strContainerNamespace + "." + kSheet.strSheetName + "." + CodeConfiguration.strData_SegmentClassName + ")" }));
                    }
                }
            }
        }

        return ltAttributes.ToArray();
    }

    public virtual bool GenerateSheetClasses(CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strClassName)
    {
        #region Sheet 클래스 / 구조체 생성
        // The ProtoInclude list names every sheet class from the cache as a subtype of SheetData.
        CodeTypeDeclaration kSheetClass = GenerateClassDeclaration(kCodeNamespace, strClassName, TypeAttributes.Public, string.Empty, true, 
            GenerateProtobufNestAttributes(NestAttributesKind.NestType_Sheet, kRowDataCache, CodeConfiguration.iProtoBuf_InheritanceStartTags));        
        if (kSheetClass == null)
            return false;

        // DataUnit is nested in SheetData and abstract. Reusing the same start tag as SheetData
        // does not clash, because ProtoInclude tags are counted per base type.
        CodeTypeDeclaration kSheetStruct = GenerateClassDeclaration(kSheetClass, "DataUnit", 
            TypeAttributes.Abstract | TypeAttributes.Public, string.Empty, true, 
            GenerateProtobufNestAttributes(NestAttributesKind.NestType_DataSegment, kRowDataCache, CodeConfiguration.iProtoBuf_InheritanceStartTags));
        if (kSheetStruct != null)
        {
            // A null content object is passed, so SetFieldValueByName is declared with no body
            // lines.
            GenerateMethodDeclaration(kSheetStruct, "SetFieldValueByName", typeof(void), 0, MemberAttributes.Public, (MethodContentDeclaration)null,
                new MethodParamDeclaration[] { new MethodParamDeclaration(typeof(string).ToString(),"strName"),
                                                new MethodParamDeclaration(typeof(object).ToString(),"kValue") });
        }

        GenerateDataField(kSheetClass, "strSheetName", typeof(string), MemberAttributes.Public, string.Empty);
        GenerateListField(kSheetClass, "ltDataUnit", typeof(SheetData.DataUnit), MemberAttributes.Public);
        #endregion

        #region Function 멤버들
        // SetFieldValuesByMethodName also gets a null content object and therefore no body lines.
        GenerateMethodDeclaration(kSheetClass, "SetFieldValuesByMethodName", typeof(void), 0, MemberAttributes.Public, (MethodContentDeclaration)null,
            new MethodParamDeclaration[] { new MethodParamDeclaration(typeof(string).ToString(),"strMethodName"), 
                                            new MethodParamDeclaration(typeof(System.Type).ToString(),"kTypeKey"),
                                            new MethodParamDeclaration(typeof(string).ToString(),"strKey"), 
                                            new MethodParamDeclaration(typeof(System.Type).ToString(),"kTypeValue"),
                                            new MethodParamDeclaration(typeof(string).ToString(),"strValue") });

        // A single content object is shared by all the methods below, so each later block calls
        // ClearContents before adding its own lines.
        MethodContentDeclaration kContent = new MethodContentDeclaration();        

        {
            kContent.AddContentLine("            ltDataUnit.Add(kDataUnit);");

            GenerateMethodDeclaration(kSheetClass, "AddDataUnit", typeof(void), 0, MemberAttributes.Public, kContent,
                new MethodParamDeclaration(typeof(SheetData.DataUnit).ToString(), "kDataUnit"));
        }
        {
            kContent.ClearContents();
            // A null list or an index at or past Count yields null instead of throwing; a negative
            // index still reaches the indexer and throws.
            kContent.AddContentLine("            if (ltDataUnit == null || ltDataUnit.Count <= iDataIndex)");
            kContent.AddContentLine("                return null;");
            kContent.AddContentLine(string.Empty);
            kContent.AddContentLine("            return ltDataUnit[iDataIndex];");
            
            GenerateMethodDeclaration(kSheetClass, "GetDataUnit", typeof(SheetData.DataUnit), 0, MemberAttributes.Public, kContent,
                new MethodParamDeclaration(typeof(int).ToString(), "iDataIndex"));
        }
        {
            kContent.ClearContents();
            kContent.AddContentLine("            return ltDataUnit.ToArray();");

            GenerateMethodDeclaration(kSheetClass, "GetDataUnitsToArray", typeof(SheetData.DataUnit), 1, MemberAttributes.Public, kContent);
        }
        {
            kContent.ClearContents();
            kContent.AddContentLine("            return ltDataUnit.Count;");

            GenerateMethodDeclaration(kSheetClass, "GetDataUnitCount", typeof(int), 0, MemberAttributes.Public, kContent);
        }
        {
            kContent.ClearContents();
            kContent.AddContentLine("            return (T)(object)ltDataUnit[iDataIndex];");

            MethodParamDeclarationPackage kParamPack = new MethodParamDeclarationPackage();
            kParamPack.AddParameter(typeof(int).ToString(), "iDataIndex");
            kParamPack.AddTypeParameter("T");

            GenerateMethodDeclaration(kSheetClass, "GetDataUnitByType", "T", 0, MemberAttributes.Public, kContent, kParamPack);
        }
        {
            kContent.ClearContents();
            kContent.AddContentLine("            List<T> ltTypeDataUnits = new List<T>();");
            kContent.AddContentLine("            foreach (SheetData.DataUnit kDataUnit in ltDataUnit.ToArray())");
            kContent.AddContentLine("                ltTypeDataUnits.Add((T)(object)kDataUnit);");
            kContent.AddContentLine(string.Empty);
            kContent.AddContentLine("            return ltTypeDataUnits.ToArray();");

            GenerateMethodDeclarationWithTypeParams(kSheetClass, "GetDataUnitsToArrayByType", "T", 1, MemberAttributes.Public, kContent,
                new MethodTypeParamDeclaration("T"));
        }
        {
            kContent.ClearContents();
            // The generated body returns an empty string for every key.
            kContent.AddContentLine("            return string.Empty;");

            GenerateMethodDeclaration(kSheetClass, "GetLocalizeString", typeof(string), 0, MemberAttributes.Public, kContent,
                new MethodParamDeclaration(typeof(string).ToString(), "strLocalizeKey"));
        }
        {
            kContent.ClearContents();
			// For Boolean, only a value whose text is "0" becomes false, while "1" or "yes" become
			// true. Any other type goes through Convert.ChangeType, so ("12", typeof(int)) gives
			// 12. A null value with Boolean throws on ToString.
			kContent.AddContentLine("            return (kFieldType == typeof(System.Boolean)) ? ((kFieldValue.ToString() != " + '"' + "0" + '"' + ") ? true : false) : Convert.ChangeType(kFieldValue, kFieldType);");

            GenerateMethodDeclaration(kSheetClass, "ConvToSystemTypeObject", typeof(object), 0, MemberAttributes.Static | MemberAttributes.Public, kContent,
                new MethodParamDeclaration(typeof(System.Type).ToString(), "kFieldType"),
                new MethodParamDeclaration(typeof(object).ToString(), "kFieldValue"));
        }
        #endregion

        return true;
    }

    public virtual bool GenerateTableClasses(CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strClassName)
    {
        CodeTypeDeclaration kTableClass = GenerateClassDeclaration(kCodeNamespace, strClassName, TypeAttributes.Public, string.Empty, true,
            GenerateProtobufNestAttributes(NestAttributesKind.NestType_Table, kRowDataCache, CodeConfiguration.iProtoBuf_InheritanceStartTags));
        if (kTableClass == null)
            return false;

        // Keys are sheet names, and SetSheetData keeps them unique.
        GenerateDictionaryField(kTableClass, "dicSheetDatas", typeof(string), typeof(SheetData), MemberAttributes.Public);
        GenerateDataField(kTableClass, "strTableName", typeof(string), MemberAttributes.Public, string.Empty);
		// strTableHash is declared with an empty default, and none of the code generated here
		// reads or writes it.
		GenerateDataField(kTableClass, "strTableHash", typeof(string), MemberAttributes.Public, string.Empty);

        MethodContentDeclaration kContent = new MethodContentDeclaration();
        // kContent is still empty at this point, so the static SetPBMetaInformations is generated
        // with no body lines.
        GenerateMethodDeclaration(kTableClass, "SetPBMetaInformations", typeof(void), 0, MemberAttributes.Static | MemberAttributes.Public, kContent, new MethodParamDeclaration[]{
            new MethodParamDeclaration(typeof(System.Type).ToString(), "kBaseType"),
            new MethodParamDeclaration(typeof(System.Type).ToString(), "kExtendType"),
            new MethodParamDeclaration(typeof(int).ToString(), "iFieldStartingNumber") });

        // Table 안에 가능한 Sheet 이름들 반환.
        kContent.ClearContents();
        // The names come out in dictionary enumeration order, and that order is not a sorted
        // order.
        kContent.AddContentLine("            List<string> ltSheetNames = new List<string>();");
        kContent.AddContentLine("            foreach (KeyValuePair<string, SheetData> kPair in dicSheetDatas)");
        kContent.AddContentLine("                ltSheetNames.Add(kPair.Key);");
        kContent.AddContentLine(string.Empty);
        kContent.AddContentLine("            return ltSheetNames.ToArray();");

        GenerateMethodDeclaration(kTableClass, "GetSheetNamesToArray", typeof(string), 1, MemberAttributes.Public, kContent);
        
        // Table 안에 있는 Sheet를 반환.
        kContent.ClearContents();
        kContent.AddContentLine("            SheetData kSheetData = null;");
        // An unknown sheet name returns null; a null name makes the Dictionary throw
        // ArgumentNullException.
        kContent.AddContentLine("            if (!dicSheetDatas.TryGetValue(strSheetName, out kSheetData))");
        kContent.AddContentLine("                return null;");
        kContent.AddContentLine(string.Empty);
        kContent.AddContentLine("            return kSheetData;");   

        GenerateMethodDeclaration(kTableClass, "GetSheetData", typeof(SheetData), 0, MemberAttributes.Public, kContent,
            new MethodParamDeclaration(typeof(string).ToString(), "strSheetName"));

        // Table 안에 있는 Sheet들을 모두 반환
        kContent.ClearContents();
        // The sheets come out in the same dictionary order as the names from GetSheetNamesToArray.
        kContent.AddContentLine("            List<SheetData> ltSheetDatas = new List<SheetData>();");
        kContent.AddContentLine("            foreach (KeyValuePair<string, SheetData> kPair in dicSheetDatas)");
        kContent.AddContentLine("                ltSheetDatas.Add(kPair.Value);");
        kContent.AddContentLine(string.Empty);
        kContent.AddContentLine("            return ltSheetDatas.ToArray();");

        GenerateMethodDeclaration(kTableClass, "GetSheetDatasToArray", typeof(SheetData), 1, MemberAttributes.Public, kContent);

        // Table에 저장된 Sheet 갯수 반환.
        kContent.ClearContents();
        kContent.AddContentLine("            return dicSheetDatas.Count;");

        GenerateMethodDeclaration(kTableClass, "GetSheetCount", typeof(int), 0, MemberAttributes.Public, kContent);

        // Table에 Sheet 저장함.
        kContent.ClearContents();
        // A duplicate name logs an error and returns false, leaving the stored sheet untouched.
        kContent.AddContentLine("            if (dicSheetDatas.ContainsKey(strSheetName)){");
        kContent.AddContentLine("                Debug.LogError(" + '"' + "TableData::SetSheetData - SheetName was Conflict.." + '"' + ");");
        kContent.AddContentLine("                return false;");
        kContent.AddContentLine("            }");
        kContent.AddContentLine(string.Empty);
        // The sheet's own name is overwritten with the key so that the two always match; a null
        // kSheetData throws here before anything is added.
        kContent.AddContentLine("            kSheetData.strSheetName = strSheetName;");
        kContent.AddContentLine("            dicSheetDatas.Add(strSheetName, kSheetData);");  
        kContent.AddContentLine("            return true;"); 

        GenerateMethodDeclaration(kTableClass, "SetSheetData", typeof(bool), 0, MemberAttributes.Public, kContent,
            new MethodParamDeclaration(typeof(string).ToString(), "strSheetName"),
            new MethodParamDeclaration(typeof(SheetData).ToString(), "kSheetData"));

        return true;
    }
}
