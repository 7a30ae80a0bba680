/*
 * Builds a generated class named ASMetaSerializer whose static Main holds, as source text, code
 * that creates a protobuf-net RuntimeTypeModel, registers each table type, each sheet type and
 * each sheet's DataSegment type from the cache, and then compiles that model into a DLL named
 * after the export project. CreateGraphFromCache attaches the namespace, declares the class and
 * fills Main with the lines that MakeRuntimeMetaInfomation returns.
 */
using System.CodeDom;

public class CodeGenerateUnit_ASSerializer : CodeGenerateUnit
{
    public CodeGenerateUnit_ASSerializer()
    {
    }

    public override void RegisterNamespaces()
    {
        // Clearing first leaves exactly these three usings, replacing anything registered earlier
        // instead of appending to it.
        ltUsingNamespaces.Clear();
        ltUsingNamespaces.Add("System");
        ltUsingNamespaces.Add("ProtoBuf.Meta");
        ltUsingNamespaces.Add("RowDataContainer");
    }

    public override bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName)
    {
        kCodeCompileUnit.Namespaces.Add(kCodeNamespace);

        CodeTypeDeclaration kMetaClass = GenerateClassDeclaration(kCodeNamespace, "ASMetaSerializer");
        if (kMetaClass == null)
            return false;

        // Main is static with void return, and its only parameter is "args"; if the class
        // declaration comes back null, nothing is added and the method reports false.
        GenerateMethodDeclaration(kMetaClass, "Main", typeof(void), 0, MemberAttributes.Static,
            MakeRuntimeMetaInfomation(kRowDataCache), new MethodParamDeclaration(typeof(string).ToString(), "args", 1));

        return true;
    }
 
    public virtual MethodContentDeclaration MakeRuntimeMetaInfomation(RowDataCache kRowDataCache)
    {
        MethodContentDeclaration kContent = new MethodContentDeclaration();

        // Each line carries twelve leading spaces because it is inserted verbatim as a statement
        // inside the generated method body.
        kContent.AddContentLine("            RuntimeTypeModel kRuntimeModel = TypeModel.Create();");

        foreach( RowDataCache.RowTableData kTableData in kRowDataCache.GetRowTableDatasToArray())
        {
            // With applyDefaultBehaviour set to true, protobuf-net reads each type's own
            // attributes. For example, table "Item" with sheet "Weapon" yields Add lines for Item,
            // Weapon and Weapon.DataSegment, in that order.
            kContent.AddContentLine("            kRuntimeModel.Add(typeof(" + CodeConfiguration.strContainerNamespace + "." + kTableData.strTableName + "), true);");

            foreach (RowDataCache.RowSheetData kSheet in kTableData.GetRowSheetDatasToArray())
            {
                kContent.AddContentLine("            kRuntimeModel.Add(typeof(" + CodeConfiguration.strContainerNamespace + "." + kSheet.strSheetName + "), true);");
                kContent.AddContentLine("            kRuntimeModel.Add(typeof(" + CodeConfiguration.strContainerNamespace + "." + kSheet.strSheetName + ".DataSegment), true);");                    
            }

            // A blank line separates the block of Add lines for one table from the next.
            kContent.AddContentLine(string.Empty);
        }

        kContent.AddContentLine("            kRuntimeModel.AllowParseableTypes = true;");
        kContent.AddContentLine("            kRuntimeModel.AutoAddMissingTypes = true;");
        kContent.AddContentLine(string.Empty);

		// The '"' chars wrap the project name in quotes, so Compile receives the assembly name and
		// the ".dll" file name as string literals.
		kContent.AddContentLine("            kRuntimeModel.Compile(" + '"' + RowConfiguration.strExportProject_ProjectName + '"' + ", " + '"' + RowConfiguration.strExportProject_ProjectName + ".dll" + '"' + ");");

        return kContent;
    }
}
