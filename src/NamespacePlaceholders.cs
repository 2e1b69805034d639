/*
 * Placeholders for namespaces that src/ imports but whose members it never uses
 * (PELVIREX.Extensions in View_MainElement.cs; protoUI and protoUI.Menu in BackupElement, DropArea,
 * SwitchController, TablePrefab, View_Backups): a namespace exists only once a type is declared in it.
 */
namespace PELVIREX.Extensions
{
    static class ExtensionsNamespace
    {
    }
}

namespace protoUI
{
    static class ProtoUINamespace
    {
    }
}

namespace protoUI.Menu
{
    static class ProtoUIMenuNamespace
    {
    }
}
