using System.IO;
using UnityEngine;

namespace LegacySystem.IO
{
    /// <summary>
    /// Shares its name with System.IO.File, so a file importing both namespaces must qualify File.
    /// </summary>
    public class File
    {
    }
}
