// Stand-in for the API of the CAD host that loads this library as part of an add-in. The library
// imports these namespaces of the host's API and calls none of their members, so they are
// declared here, empty, only to let the library build without the host.
namespace Eplan.EplApi.Base { }
namespace Eplan.EplApi.DataModel { }
namespace Eplan.EplApi.DataModel.Common { }
namespace Eplan.EplApi.DataModel.Graphics { }
namespace Eplan.EplApi.DataModel.E3D { }
namespace Eplan.EplApi.Scripting { }
namespace Eplan.EplApi.ApplicationFramework { }
