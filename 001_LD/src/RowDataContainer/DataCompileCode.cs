using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection.Emit;
using ProtoBuf.Meta;


namespace RowDataContainer
{
}
