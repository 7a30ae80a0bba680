/*
 * Builds CodeDOM class, method, enum, delegate and field declarations for generated source, with
 * attributes that depend on the configured row stream type. Initialize must run first: it fills
 * the using list and picks the serialize attribute keyword, and later calls read that keyword. It
 * then copies the using list into the target namespace's imports. The Generate* helpers create a
 * CodeDOM node, attach it to a namespace or parent type, and in protobuf mode number each instance
 * field by counting the data members already present. The nested helper classes carry attribute,
 * parameter and body-line lists into those helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.CodeDom;

/// <summary>
/// Subclasses supply CreateGraphFromCache; the base class holds the using list and serialize
/// keyword that every generation helper shares.
/// </summary>
public abstract class CodeGenerateUnit
{
    /// <summary>
    /// RegisterNamespaces fills this list and Initialize turns each entry into a using import, so
    /// an override that adds names must do so before Initialize reads the list.
    /// </summary>
    protected List<string> ltUsingNamespaces = new List<string>();
    /// <summary>
    /// Stays empty until RegisterSerializeKeyword runs; GenerateClassDeclaration writes it as an
    /// attribute name and CheckSerializeClasses matches against it, so both depend on Initialize
    /// having run first.
    /// </summary>
    protected string strSerializeKeyword = string.Empty;

    protected CodeGenerateUnit()
    {

    }

    /// <summary>
    /// Returns true on every path, since nothing here reports a failure.
    /// </summary>
    public virtual bool Initialize(CodeNamespace kCodeNamespace)
    {
        // Both registrations run before the loop below, because the loop reads the list
        // RegisterNamespaces builds.
        RegisterNamespaces();
        RegisterSerializeKeyword();

        // Each registered name becomes a namespace-level using directive in the emitted file.
        foreach (string strDefaultNamespace in ltUsingNamespaces.ToArray())
        {
            kCodeNamespace.Imports.Add(new CodeNamespaceImport(strDefaultNamespace));
        }

        return true;
    }

    public abstract bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName);

    /// <summary>
    /// In protobuf mode the short name ProtoContract is used, which resolves through the ProtoBuf
    /// import added in RegisterNamespaces; otherwise the fully qualified System.Serializable is
    /// written.
    /// </summary>
    public virtual void RegisterSerializeKeyword()
    {
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB)
        {
            strSerializeKeyword = "ProtoContract";
        }
        else
        {
            strSerializeKeyword = "System.Serializable";
        }
    }

    /// <summary>
    /// The two ProtoBuf namespaces are imported only in protobuf mode, so the short ProtoContract
    /// and ProtoMember names written by the generators compile there.
    /// </summary>
    public virtual void RegisterNamespaces()
    {
        ltUsingNamespaces.Add("System");
        ltUsingNamespaces.Add("System.Collections");
        ltUsingNamespaces.Add("System.Collections.Generic");
        ltUsingNamespaces.Add("System.Reflection");
        
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB)
        {
            ltUsingNamespaces.Add("ProtoBuf");
            ltUsingNamespaces.Add("ProtoBuf.Meta");
        }
    }

    /// <summary>
    /// Resolves the name through TypeDefinition.GetAssemblyType and passes the result to the Type
    /// overload below.
    /// </summary>
    public static object CreateInstanceByType(string strClasses)
    {
        return CreateInstanceByType(TypeDefinition.GetAssemblyType(strClasses));
    }

    /// <summary>
    /// Activator.CreateInstance needs a public parameterless constructor; any exception it throws
    /// is logged through Unity's Debug.Log, and the caller gets null instead of an exception.
    /// </summary>
    public static object CreateInstanceByType(Type kClasses)
    {
        try
        {
            return Activator.CreateInstance(kClasses);
        }
        catch (Exception kException)
        {
            UnityEngine.Debug.Log("CreateInstanceByType::Activator was Failed.. kClasses: " + kClasses.ToString() + " / kException: " + kException);
        }

        return null;
    }

    /// <summary>
    /// Looks the field type up by keyword first and then by type name, returns null when both
    /// lookups miss, and otherwise resolves the matched set's strTypeName to a Type. Exceptions are
    /// logged and also yield null.
    /// </summary>
    public static Type GetSystemTypeFromDeclarations(string strFieldType)
    {
        try
        {
            DeclarationSheet.DeclarationSet kDeclarationSet = DeclarationSheet.GetDeclarationByKeyword(strFieldType);
            
            if (kDeclarationSet == null)
            {
                kDeclarationSet = DeclarationSheet.GetDeclarationByTypeName(strFieldType);
                if (kDeclarationSet == null)
                    return null;
            }

            return TypeDefinition.GetAssemblyType(kDeclarationSet.strTypeName);
        }
        catch (Exception kException)
        {
            UnityEngine.Debug.Log("ConvToSystemType::Convert was failed.. To SystemType.. strFieldType: " + strFieldType + " / kException: " + kException);
        }

        return null;
    }

    /// <summary>
    /// Counts the instance data members already on the class, and the field generators use count +
    /// 1 as the next ProtoMember tag. With two instance fields present, the next field gets tag 3.
    /// Tags therefore follow the order of the Generate*Field calls, so reordering those calls
    /// renumbers the fields and changes the protobuf layout.
    /// </summary>
    public static int GetFieldMemberCount(CodeTypeDeclaration kBaseTypeDeclaration)
    {
        int iMemberCount = 0;
        foreach (CodeTypeMember kTypeMember in kBaseTypeDeclaration.Members)
        {
            // Members matching Static under this bitwise test, methods (constructors included, as
            // CodeConstructor derives from CodeMemberMethod) and nested type declarations (enums
            // and delegates included) do not count as data members.
            if ((kTypeMember.Attributes & MemberAttributes.Static) > 0 || kTypeMember is CodeMemberMethod ||
                kTypeMember is CodeTypeDeclaration)
            {
                continue;
            }

            iMemberCount++;
        }

        return iMemberCount;
    }

    /// <summary>
    /// Counts every CodeMemberMethod, so generated constructors are included in the total.
    /// </summary>
    public static int GetMethodMemberCount(CodeTypeDeclaration kBaseTypeDeclaration)
    {
        int iMethodCount = 0;
        foreach (CodeTypeMember kTypeMember in kBaseTypeDeclaration.Members)
        {
            if (!(kTypeMember is CodeMemberMethod))
            {
                continue;
            }

            iMethodCount++;
        }

        return iMethodCount;
    }

    /// <summary>
    /// The match is a substring test on each attribute name, so any attribute whose name contains
    /// the current keyword marks the class as serializable.
    /// </summary>
    public bool CheckSerializeClasses(CodeTypeDeclaration kTypeDeclaration)
    {
        for (int iIndex = 0; iIndex < kTypeDeclaration.CustomAttributes.Count; iIndex++)
        {
            if (kTypeDeclaration.CustomAttributes[iIndex].Name.Contains(strSerializeKeyword))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds the new class to a namespace as a top-level type by passing a null parent to the
    /// protected overload.
    /// </summary>
    public virtual CodeTypeDeclaration GenerateClassDeclaration(CodeNamespace kCodeNamespace, string strClassName,
        TypeAttributes enAttributes = TypeAttributes.Public, string strBaseClasses = "", bool bSerializeAttribute = true, params
        ClassAttributeDeclaration[] argsCustomAttributes)
    {
        return GenerateClassDeclaration(kCodeNamespace, null, strClassName, enAttributes, strBaseClasses, bSerializeAttribute, argsCustomAttributes);
    }

    /// <summary>
    /// Nests the new class inside kBaseTypeDeclaration by passing a null namespace to the protected
    /// overload.
    /// </summary>
    public virtual CodeTypeDeclaration GenerateClassDeclaration(CodeTypeDeclaration kBaseTypeDeclaration, string strClassName,
        TypeAttributes enAttributes = TypeAttributes.Public, string strBaseClasses = "", bool bSerializeAttribute = true, params
        ClassAttributeDeclaration[] argsCustomAttributes)
    {
        return GenerateClassDeclaration(null, kBaseTypeDeclaration, strClassName, enAttributes, strBaseClasses, bSerializeAttribute, argsCustomAttributes);
    }

    /// <summary>
    /// Builds the class with its base type and attributes, then attaches it. A non-null namespace
    /// wins over a parent type, and if both are null the declaration is returned without being
    /// attached anywhere.
    /// </summary>
    protected virtual CodeTypeDeclaration GenerateClassDeclaration(CodeNamespace kCodeNamespace, CodeTypeDeclaration kBaseTypeDeclaration, string strClassName,
        TypeAttributes enAttributes = TypeAttributes.Public, string strBaseClasses = "", bool bSerializeAttribute = true, params
        ClassAttributeDeclaration[] argsCustomAttributes)
    {
        CodeTypeDeclaration kClassDeclaration = new CodeTypeDeclaration(strClassName);
        kClassDeclaration.IsClass = true;
        kClassDeclaration.TypeAttributes = enAttributes;

        // Only one base type string is added; an empty string leaves the class with no explicit
        // base.
        if (!string.IsNullOrEmpty(strBaseClasses))
        {
            kClassDeclaration.BaseTypes.Add(strBaseClasses);
        }

        // Uses strSerializeKeyword as is, so the attribute written here depends on Initialize
        // having run.
        if (bSerializeAttribute)
        {
            kClassDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(strSerializeKeyword));
        }

        if (argsCustomAttributes != null)
        {
            foreach (ClassAttributeDeclaration kAttributeDeclaration in argsCustomAttributes)
            {
                string[] arrAttributes = kAttributeDeclaration.GetAttributesToArray();
                // One entry gives a bare attribute and two entries give an attribute with a single
                // snippet argument: ("Obsolete", "\"x\"") emits [Obsolete("x")]. Entries of any
                // other length are skipped with no error.
                if (arrAttributes.Length == 1)
                {
                    kClassDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(arrAttributes[0]));
                }
                else if (arrAttributes.Length == 2)
                {
                    kClassDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(arrAttributes[0],
                        new CodeAttributeArgument(new CodeSnippetExpression(arrAttributes[1]))));
                }
            }
        }

        // Attaching happens last, so the class is fully built when it becomes part of the tree.
        if (kCodeNamespace != null)
        {
            kCodeNamespace.Types.Add(kClassDeclaration);
        }
        else if (kBaseTypeDeclaration != null)
        {
            kBaseTypeDeclaration.Members.Add(kClassDeclaration);
        }

        return kClassDeclaration;
    }

    /// <summary>
    /// Parameters are added by type name only, with no array rank. kContentCode must be non-null
    /// here, because unlike the method generator this overload does not check it.
    /// </summary>
    public virtual void GenerateConstructorMethodDeclaration(CodeTypeDeclaration kClassDeclaration, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode, params MethodParamDeclaration[] argsParams)
    {
        CodeConstructor kMemberMethod = new CodeConstructor();
        kMemberMethod.Attributes = enMemberAttribute;

        foreach (MethodParamDeclaration kParamDeclaration in argsParams)
        {
            kMemberMethod.Parameters.Add(new CodeParameterDeclarationExpression(kParamDeclaration.strParamType, kParamDeclaration.strParamName));
        }

        // Each line becomes a CodeSnippetStatement and is emitted verbatim, so every line must
        // already be valid C#.
        string[] arrContentLines = kContentCode.GetContentLinesToArray();
        foreach (string strContent in arrContentLines)
        {
            kMemberMethod.Statements.Add(new CodeSnippetStatement(strContent));
        }

        kClassDeclaration.Members.Add(kMemberMethod);
    }

    public virtual void GenerateMethodDeclaration(CodeTypeDeclaration kClassDeclaration, string strMethodName, Type kReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode, params MethodParamDeclaration[] argsParams)
    {
        // Passes the return type on as Type.ToString() text.
        GenerateMethodDeclaration(kClassDeclaration, strMethodName, kReturnType.ToString(), iReturnChipers, enMemberAttribute, kContentCode, argsParams);
    }

    public virtual void GenerateMethodDeclaration(CodeTypeDeclaration kClassDeclaration, string strMethodName, string strReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode, params MethodParamDeclaration[] argsParams)
    {
        // Packs the params into a MethodParamDeclarationPackage, keeping each array rank, so that
        // all method overloads end in the package-based overload.
        MethodParamDeclarationPackage kParamDeclarationPackage = new MethodParamDeclarationPackage();
        foreach (MethodParamDeclaration kParamDeclaration in argsParams)
        {
            kParamDeclarationPackage.AddParameter(kParamDeclaration.strParamType, kParamDeclaration.strParamName, kParamDeclaration.iArrayRank);
        }

        GenerateMethodDeclaration(kClassDeclaration, strMethodName, strReturnType, iReturnChipers, enMemberAttribute, kContentCode, kParamDeclarationPackage);
    }

    public virtual void GenerateMethodDeclarationWithTypeParams(CodeTypeDeclaration kClassDeclaration, string strMethodName, Type kReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode, params MethodTypeParamDeclaration[] argsTypeParams)
    {
        GenerateMethodDeclarationWithTypeParams(kClassDeclaration, strMethodName, kReturnType.ToString(), iReturnChipers, enMemberAttribute, kContentCode, argsTypeParams);
    }

    public virtual void GenerateMethodDeclarationWithTypeParams(CodeTypeDeclaration kClassDeclaration, string strMethodName, string strReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode, params MethodTypeParamDeclaration[] argsTypeParams)
    {
        MethodParamDeclarationPackage kParamDeclarationPackage = new MethodParamDeclarationPackage();
        // Only generic type parameters are packed, so the generated method has no ordinary
        // parameters.
        foreach (MethodTypeParamDeclaration kParamDeclaration in argsTypeParams)
        {
            kParamDeclarationPackage.AddTypeParameter(kParamDeclaration.strParamType);
        }

        GenerateMethodDeclaration(kClassDeclaration, strMethodName, strReturnType, iReturnChipers, enMemberAttribute, kContentCode, kParamDeclarationPackage);
    }

    /// <summary>
    /// Builds the method from the package: typed parameters with array ranks, generic type
    /// parameters, and verbatim body lines.
    /// </summary>
    public virtual void GenerateMethodDeclaration(CodeTypeDeclaration kClassDeclaration, string strMethodName, string strReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode, MethodParamDeclarationPackage kParamDeclarationPackage)
    {
        CodeMemberMethod kMemberMethod = new CodeMemberMethod();
        kMemberMethod.Name = strMethodName;
        kMemberMethod.Attributes = enMemberAttribute;
        // iReturnChipers is an array rank: 0 gives the plain type, and ("int", 2) gives int[,].
        kMemberMethod.ReturnType = iReturnChipers == 0 ? new CodeTypeReference(strReturnType) : 
            new CodeTypeReference(new CodeTypeReference(strReturnType), iReturnChipers);

        foreach (MethodParamDeclaration kParamDeclaration in kParamDeclarationPackage.GetParamsToArray())
        {
            // An iArrayRank of 0 gives a plain parameter type, and 1 gives T[].
            kMemberMethod.Parameters.Add(new CodeParameterDeclarationExpression(new CodeTypeReference(kParamDeclaration.strParamType, kParamDeclaration.iArrayRank), kParamDeclaration.strParamName));
        }

        foreach (MethodTypeParamDeclaration kParamDeclaration in kParamDeclarationPackage.GetTypeParamsToArray())
        {
            kMemberMethod.TypeParameters.Add(new CodeTypeParameter(kParamDeclaration.strParamType));
        }

        // A null content object gives an empty body instead of an error.
        if (kContentCode != null)
        {
            string[] arrContentLines = kContentCode.GetContentLinesToArray();
            foreach (string strContent in arrContentLines)
            {
                kMemberMethod.Statements.Add(new CodeSnippetStatement(strContent));
            }
        }

        kClassDeclaration.Members.Add(kMemberMethod);
    }
    
    /// <summary>
    /// Parameters are added by type name only, so array ranks in MethodParamDeclaration are not
    /// applied to delegates.
    /// </summary>
    public virtual void GenerateDelegateDeclaration(CodeTypeDeclaration kClassDeclaration, string strFieldName, Type kReturnType,
        MemberAttributes enMemberAttribute = MemberAttributes.Public, params MethodParamDeclaration[] argsParams)
    {
        CodeTypeDelegate kDelegateDeclaration = new CodeTypeDelegate(strFieldName);
        kDelegateDeclaration.Attributes = enMemberAttribute;
        kDelegateDeclaration.ReturnType = new CodeTypeReference(kReturnType);
        
        foreach (MethodParamDeclaration kParamDeclaration in argsParams)
        {
            kDelegateDeclaration.Parameters.Add(new CodeParameterDeclarationExpression(kParamDeclaration.strParamType, kParamDeclaration.strParamName));
        }

        kClassDeclaration.Members.Add(kDelegateDeclaration);
    }

    /// <summary>
    /// Adds a nested enum to kClassDeclaration whose members are named prefix + value: prefix
    /// "Type_" with values {"A","B"} gives Type_A and Type_B.
    /// </summary>
    public virtual void GenerateEnumDeclaration(CodeTypeDeclaration kClassDeclaration, string strDataName, string[] arrEnumValues, string strPrefix,
        MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        CodeTypeDeclaration kEnumDeclaration = new CodeTypeDeclaration(strDataName);
        kEnumDeclaration.IsEnum = true;

        // The enum gets the contract attribute only in protobuf mode and only when its containing
        // class already carries the serialize keyword.
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB && CheckSerializeClasses(kClassDeclaration))
        {
            kEnumDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(strSerializeKeyword));
        }

        foreach (string strEnum in arrEnumValues)
        {
            // Each member is a CodeMemberField typed as the enum itself, which CodeDOM writes as
            // an enum value with no explicit number.
            kEnumDeclaration.Members.Add(new CodeMemberField(strDataName, strPrefix + strEnum));
        }

        kClassDeclaration.Members.Add(kEnumDeclaration);
    }

    /// <summary>
    /// Adds a field of kDataType, with an optional initializer and, in protobuf mode, a ProtoMember
    /// tag.
    /// </summary>
    public virtual void GenerateDataField(CodeTypeDeclaration kClassDeclaration, string strDataName, Type kDataType, MemberAttributes enMemberAttribute = MemberAttributes.Public, string strInitExpression = "")
    {
        CodeMemberField kMemberField = new CodeMemberField();
        kMemberField.Attributes = enMemberAttribute;
        kMemberField.Type = new CodeTypeReference(kDataType);
        kMemberField.Name = strDataName;
        if (!string.IsNullOrEmpty(strInitExpression))
        {
            // A field reference with a null target writes strInitExpression as the initializer
            // text, with no qualifier in front.
            kMemberField.InitExpression = new CodeFieldReferenceExpression(null, strInitExpression);
        }

        // The tag comes from GetFieldMemberCount before this field is added, giving count + 1.
        // Static fields get no tag and are not counted either.
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB && CheckSerializeClasses(kClassDeclaration) &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kMemberField.CustomAttributes.Add(new CodeAttributeDeclaration("ProtoMember",
                        new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1))));
        }

        kClassDeclaration.Members.Add(kMemberField);
    }

    /// <summary>
    /// Generic form: the field is always initialised with an empty Dictionary of the given key and
    /// value types.
    /// </summary>
    public virtual void GenerateDictionaryField<TKey, TValue>(CodeTypeDeclaration kClassDeclaration, string strFieldName,
        MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        CodeMemberField kMemberField = new CodeMemberField(typeof(Dictionary<TKey, TValue>), strFieldName);
        kMemberField.Attributes = enMemberAttribute;
        // Type.ToString() writes nested types as Outer+Inner, and the '+' is replaced because C#
        // source needs Outer.Inner.
        kMemberField.InitExpression = new CodeSnippetExpression("new System.Collections.Generic.Dictionary<" + (typeof(TKey).ToString().Contains("+") ?
            typeof(TKey).ToString().Replace('+', '.') : typeof(TKey).ToString()) + "," + (typeof(TValue).ToString().Contains("+") ?
            typeof(TValue).ToString().Replace('+', '.') : typeof(TValue).ToString()) + ">()");

        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB && CheckSerializeClasses(kClassDeclaration) &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kMemberField.CustomAttributes.Add(new CodeAttributeDeclaration("ProtoMember",
                        new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1)))); ;
        }

        kClassDeclaration.Members.Add(kMemberField);
    }

    /// <summary>
    /// Turns a runtime Type into its C# source spelling by recursing through array element types
    /// and generic arguments. Example: Dictionary&lt;int, List&lt;string&gt;&gt; becomes
    /// System.Collections.Generic.Dictionary&lt;System.Int32,System.Collections.Generic.List&lt;System.String&gt;&gt;.
    /// </summary>
    private static string GetSourceTypeName(Type kType)
    {
        if (kType.IsArray)
            return GetSourceTypeName(kType.GetElementType()) + "[" + new string(',', kType.GetArrayRank() - 1) + "]";
        if (!kType.IsGenericType)
            return kType.ToString().Replace('+', '.');
        string strTypeName = kType.GetGenericTypeDefinition().FullName.Replace('+', '.');
        Type[] arrTypeArgs = kType.GetGenericArguments();
        string[] arrArgNames = new string[arrTypeArgs.Length];
        for (int iIndex = 0; iIndex < arrTypeArgs.Length; iIndex++)
            arrArgNames[iIndex] = GetSourceTypeName(arrTypeArgs[iIndex]);
        // Generic definition names carry a backtick and an argument count, as in List`1, which is
        // cut off before the source-form argument list is appended.
        return strTypeName.Substring(0, strTypeName.IndexOf('`')) + "<" + string.Join(",", arrArgNames) + ">";
    }

    /// <summary>
    /// Runtime-Type form of the dictionary field; GetSourceTypeName builds its initializer, so
    /// nested and generic key and value types come out in source form.
    /// </summary>
    public virtual void GenerateDictionaryField(CodeTypeDeclaration kClassDeclaration, string strFieldName, Type kTypeKey, Type kTypeValue,
        MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        Type kDictionaryType = typeof(Dictionary<,>);
        CodeMemberField kMemberField = new CodeMemberField(kDictionaryType.MakeGenericType(kTypeKey, kTypeValue), strFieldName);
        kMemberField.Attributes = enMemberAttribute;
        kMemberField.InitExpression = new CodeSnippetExpression("new System.Collections.Generic.Dictionary<" + GetSourceTypeName(kTypeKey) + "," +
            GetSourceTypeName(kTypeValue) + ">()");

        // The value type is checked by its CodeDOM base name, which for a generic type is the
        // definition name, for example System.Collections.Generic.List`1.
        CodeTypeReference kTypeReference = new CodeTypeReference(kTypeValue);
        string strValueType = kTypeReference.BaseType.ToString();
        if (!string.IsNullOrEmpty(strValueType) && (strValueType.Contains("Dictionary") || strValueType.Contains("List") || strValueType.Contains("Array")))
        {
            List<string> ltNestedTypes = new List<string>();
            IEnumerator kNestedEnumerator = kTypeReference.TypeArguments.GetEnumerator();
            while (kNestedEnumerator.MoveNext())
            {
                CodeTypeReference kNestedTypeReference = kNestedEnumerator.Current as CodeTypeReference;
                if (kNestedTypeReference == null)
                    continue;

                // Collects the base name of each type argument of the value type: List<string>
                // gives "System.String".
                ltNestedTypes.Add(kNestedTypeReference.BaseType.ToString());
            }

            // For a List<T> value type, the initializer is rebuilt from the first collected
            // argument: Dictionary<int, List<string>> gives new
            // System.Collections.Generic.Dictionary<System.Int32,System.Collections.Generic.List<System.String>>().
            if (!strValueType.Contains("Array") && kTypeValue.IsGenericType && kTypeValue.GetGenericTypeDefinition() == typeof(List<>))
            {
                // kTypeKey is written in source form here, the same way as above.
                kMemberField.InitExpression = new CodeSnippetExpression("new System.Collections.Generic.Dictionary<" + GetSourceTypeName(kTypeKey) + ",System.Collections.Generic.List<" +
                    ltNestedTypes[0] + ">>()");
            }
        }

        // Same tag numbering as GenerateDataField: the count of instance data members before this
        // field, plus one.
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB && CheckSerializeClasses(kClassDeclaration) &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kMemberField.CustomAttributes.Add(new CodeAttributeDeclaration("ProtoMember",
                        new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1)))); ;
        }

        kClassDeclaration.Members.Add(kMemberField);
    }

    /// <summary>
    /// The field is always initialised with an empty List, with '+' replaced by '.' for nested
    /// element types.
    /// </summary>
    public virtual void GenerateListField<TValue>(CodeTypeDeclaration kClassDeclaration, string strFieldName,
        MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        CodeMemberField kMemberField = new CodeMemberField(typeof(List<TValue>), strFieldName);
        kMemberField.Attributes = enMemberAttribute;
        kMemberField.InitExpression = new CodeSnippetExpression("new System.Collections.Generic.List<" + (typeof(TValue).ToString().Contains("+") ?
            typeof(TValue).ToString().Replace('+', '.') : typeof(TValue).ToString()) + ">()");

        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB && CheckSerializeClasses(kClassDeclaration) &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kMemberField.CustomAttributes.Add(new CodeAttributeDeclaration("ProtoMember",
                        new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1)))); ;
        }

        kClassDeclaration.Members.Add(kMemberField);
    }

    /// <summary>
    /// Runtime-Type form of GenerateListField; the element name comes from ToString() with '+'
    /// replaced, not from GetSourceTypeName.
    /// </summary>
    public virtual void GenerateListField(CodeTypeDeclaration kClassDeclaration, string strFieldName, Type kTypeValue,
        MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        Type kListType = typeof(List<>);
        CodeMemberField kMemberField = new CodeMemberField(kListType.MakeGenericType(kTypeValue), strFieldName);
        kMemberField.Attributes = enMemberAttribute;
        kMemberField.InitExpression = new CodeSnippetExpression("new System.Collections.Generic.List<" + (kTypeValue.ToString().Contains("+") ?
            kTypeValue.ToString().Replace('+', '.') : kTypeValue.ToString()) + ">()");

        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB && CheckSerializeClasses(kClassDeclaration) &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kMemberField.CustomAttributes.Add(new CodeAttributeDeclaration("ProtoMember",
                        new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1)))); ;
        }

        kClassDeclaration.Members.Add(kMemberField);
    }

    public virtual void GenerateArrayField(CodeTypeDeclaration kClassDeclaration, string strFieldName, Type kTypeValue, int iChipers = 1,
        MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        // iChipers is the array rank of the declared type, and Math.Max below keeps the
        // initializer well formed for ranks below 1: iChipers 1 gives "new T[0]".
        CodeMemberField kMemberField = new CodeMemberField(new CodeTypeReference(new CodeTypeReference(kTypeValue), iChipers), strFieldName);
        kMemberField.Attributes = enMemberAttribute;
        // The initializer is a zero-length array with as many dimensions as iChipers.
        // With iChipers 2, the declared type is T[,] and the initializer is "new T[0,0]".
        kMemberField.InitExpression = new CodeSnippetExpression("new " + (kTypeValue.ToString().Contains("+") ?
            kTypeValue.ToString().Replace('+', '.') : kTypeValue.ToString()) + "[0" + new string(',', Math.Max(0, iChipers - 1)).Replace(",", ",0") + "]");

        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB && CheckSerializeClasses(kClassDeclaration) &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kMemberField.CustomAttributes.Add(new CodeAttributeDeclaration("ProtoMember",
                        new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1)))); ;
        }

        kClassDeclaration.Members.Add(kMemberField);
    }
    
    /// <summary>
    /// The keyword "Item" gives "dicItemRegistry"; the two methods below build names the same way
    /// with "lt" and "arr".
    /// </summary>
    public virtual string MakeDictionaryNameByKeyword(string strKeyword)
    {
        return "dic" + strKeyword + "Registry";
    }

    public virtual string MakeListNameByKeyword(string strKeyword)
    {
        return "lt" + strKeyword + "Registry";
    }

    public virtual string MakeArrayNameByKeyword(string strKeyword)
    {
        return "arr" + strKeyword + "Registry";
    }
    
    /// <summary>
    /// Holds either a single attribute name or a name followed by one argument snippet, as
    /// GenerateClassDeclaration reads the list.
    /// </summary>
    public class ClassAttributeDeclaration
    {
        public List<string> ltAttributes = new List<string>();

        public ClassAttributeDeclaration(params string[] argsAttributes)
        {
            foreach (string strAttributeValue in argsAttributes)
            {
                ltAttributes.Add(strAttributeValue);
            }
        }

        public string[] GetAttributesToArray()
        {
            return ltAttributes.ToArray();
        }

        public int GetAttributesCount()
        {
            return ltAttributes.Count;
        }
    }

    /// <summary>
    /// Holds the name of a generic type parameter, such as T, which the method generator adds to
    /// the method's TypeParameters.
    /// </summary>
    public class MethodTypeParamDeclaration
    {
        public string strParamType;

        public MethodTypeParamDeclaration(string _strParamType)
        {
            strParamType = _strParamType;
        }
    }
    
    /// <summary>
    /// An iArrayRank of 0 means a plain type; method generation applies the rank, while constructor
    /// and delegate generation ignore it.
    /// </summary>
    public class MethodParamDeclaration
    {
        public string strParamType;
        public string strParamName;
        public int iArrayRank;

        public MethodParamDeclaration(string _strParamType, string _strParamName, int _iArrayRank = 0)
        {
            strParamType = _strParamType;
            strParamName = _strParamName;
            iArrayRank = _iArrayRank;
        }
    }

    /// <summary>
    /// Holds ordinary parameters and generic type parameters apart, so that one
    /// GenerateMethodDeclaration overload can apply both.
    /// </summary>
    public class MethodParamDeclarationPackage
    {
        protected List<MethodParamDeclaration> ltParamDeclarations = new List<MethodParamDeclaration>();
        protected List<MethodTypeParamDeclaration> ltTypeParamDeclarations = new List<MethodTypeParamDeclaration>();

        public MethodParamDeclarationPackage()
        {
            
        }

        public virtual void AddParameter(string _strParamType, string _strParamName, int _iArrayRank = 0)
        {
            AddParameter(new MethodParamDeclaration(_strParamType, _strParamName, _iArrayRank));
        }
        
        public virtual void AddParameter(MethodParamDeclaration kParamDeclaration)
        {
            ltParamDeclarations.Add(kParamDeclaration);
        }

        public virtual void AddTypeParameter(string _strParamType)
        {
            AddTypeParameter(new MethodTypeParamDeclaration(_strParamType));
        }
        
        public virtual void AddTypeParameter(MethodTypeParamDeclaration kTypeParamDeclaration)
        {
            ltTypeParamDeclarations.Add(kTypeParamDeclaration);
        }

        /// <summary>
        /// Clears both lists, so a single package can be reused for another method.
        /// </summary>
        public virtual void ClearContents()
        {
            ltParamDeclarations.Clear();
            ltTypeParamDeclarations.Clear();
        }

        public virtual MethodParamDeclaration[] GetParamsToArray()
        {
            return ltParamDeclarations.ToArray();
        }

        public virtual MethodTypeParamDeclaration[] GetTypeParamsToArray()
        {
            return ltTypeParamDeclarations.ToArray();
        }
    }

    /// <summary>
    /// Holds body lines in order; the generators emit each one as a verbatim statement.
    /// </summary>
    public class MethodContentDeclaration
    {
        public List<string> ltContents = new List<string>();

        public MethodContentDeclaration()
        {

        }

        public void AddContentLine(string strContent)
        {
            ltContents.Add(strContent);
        }

        public string[] GetContentLinesToArray()
        {
            return ltContents.ToArray();
        }

        public int GetContentLineCount()
        {
            return ltContents.Count;
        }

        public void ClearContents()
        {
            ltContents.Clear();
        }
    }
}
