// Namespaces of the add-in that its files name in using directives and hold nothing.
namespace Melmedex.MaterialDesigner.Core.Exceptions { }
namespace Melmedex.MaterialDesigner.Core.Events { }
namespace Melmedex.MaterialDesigner.Core.Parameters { }
namespace Melmedex.MaterialDesigner.Core.UI { }
namespace Melmedex.MaterialDesigner.Core.DataModel.ObjectModels { }
namespace Melmedex.MaterialDesigner.Core.DataModel.Commands { }
namespace Melmedex.MaterialDesigner.Core.DataModel.DataObjects { }
namespace Melmedex.MaterialDesigner.Wrapper.Capability { }
namespace Melmedex.MaterialDesigner.Wrapper.Interop { }
namespace Melmedex.MaterialDesignerWrapper { }
namespace Melviren.MaterialDesignerWrapper { }
namespace Melviren.MaterialDesigner.Wrapper { }
