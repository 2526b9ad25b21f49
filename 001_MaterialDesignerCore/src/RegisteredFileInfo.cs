/*
 * Records a file path as registered in the data model together with a possibly repaired
 * replacement path and a flag saying whether a repair happened. Paths given to the constructor or
 * to FilePathInDM are normalized to the platform's separators; FilePathAfterRepair stores its
 * value as given.
 */
using Melmedex.Core.DataSpecs;

[TypeSpec]
public class RegisteredFileInfo
{
    private string _DMFilePath;
    private string _repairedFilePath;
    private bool _repaired;
    public RegisteredFileInfo(string filePath) : this()
    {
        filePath = Melmedex.MaterialDesigner.Core.Addin.EnsureCorrectOSPathSeparators(filePath);
        _DMFilePath = filePath;
        // The repaired path starts out equal to the original, so it is usable even when no repair
        // occurs.
        _repairedFilePath = filePath;
        _repaired = false;
    }
    public RegisteredFileInfo()
    {
        _DMFilePath = "";
        _repairedFilePath = "";
        _repaired = false;
    }

    [Spec(access: SpecAccess.ReadWrite, @default: "")]
    public string FilePathInDM
    {
        get { return _DMFilePath; }
        set { _DMFilePath = Melmedex.MaterialDesigner.Core.Addin.EnsureCorrectOSPathSeparators(value); }
    }

    [Spec(access: SpecAccess.ReadWrite, @default: "")]
    public string FilePathAfterRepair
    {
        get { return _repairedFilePath; }
        set
        {
            // Assigning a repaired path also sets the repaired flag, even when the new path equals
            // the old one.
            _repairedFilePath = value;
            _repaired = true;
        }
    }

    [Spec(access: SpecAccess.ReadWrite, @default: false)]
    public bool IsFileRepaired
    {
        get { return _repaired; }
        set { _repaired = value; }
    }
}
