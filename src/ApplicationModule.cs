using AgentModel.Contract;
using Application.Messages;
using Ninject.Modules;

namespace Application;

/// <summary>
/// Binds this assembly's agents. The host binds what it provides: the message bus, the return
/// address, the error handler, the logger, the document dock and the presenters.
/// </summary>
public class ApplicationModule : NinjectModule
{
  public override void Load()
  {
    Bind<IAgent<BuildProject>>().To<BuildProjectService>().InSingletonScope();
    Bind<IAgent<WriteProjectToDevice>>().To<WriteProjectToDeviceService>().InSingletonScope();
    Bind<IAgent<OpenProject>>().To<OpenProjectService>().InSingletonScope();
    Bind<IAgent<SaveProject>>().To<SaveProjectService>().InSingletonScope();

    Bind<IAgent>().To<CloseMainViewService>().InSingletonScope()
      .WithMetadata(typeof(InjectAgentAttribute).FullName, InjectingAgentType.CloseMainViewService);
    Bind<IAgent>().To<CreateProjectService>().InSingletonScope()
      .WithMetadata(typeof(InjectAgentAttribute).FullName, InjectingAgentType.CreateProjectService);
    Bind<IAgent>().To<UnsavedTabsManager>().InSingletonScope()
      .WithMetadata(typeof(InjectAgentAttribute).FullName, InjectingAgentType.UnsavedTabsManager);
  }
}
