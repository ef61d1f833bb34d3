/// <summary>
/// Declares many sealed internal classes in the global namespace, each holding only internal static
/// fields typed as that same class. The fields have no initializer, so each starts as null and
/// holds whatever instance is later stored in it. None are readonly, so any code in the assembly
/// may assign them. The classes declare no instance members and no constructor, so an instance
/// carries no data and is made only through the implicit parameterless constructor. With no Equals
/// override, two values compare equal only when they are the same reference.
/// </summary>
internal sealed class ResolverMap
{
    /// <summary>
    /// Two independent slots: assigning PrintMap leaves WriteContainer unchanged, though both may
    /// hold the same instance.
    /// </summary>
    internal static ResolverMap PrintMap;
    internal static ResolverMap WriteContainer;
}

internal sealed class ResolverMethod
{
    /// <summary>
    /// Because ResolverMethod is sealed, any non-null value here is exactly a ResolverMethod and
    /// never a subclass.
    /// </summary>
    internal static ResolverMethod CalculateContainer;
}

internal sealed class RoleList
{
    /// <summary>
    /// Four RoleList slots, each null until code assigns it.
    /// </summary>
    internal static RoleList CreateError;
    internal static RoleList FillError;
    internal static RoleList DefineError;
    internal static RoleList InstantiateError;
}

internal sealed class RoleMap
{
    internal static RoleMap FlushMap;
}

internal sealed class RoleMethod
{
    internal static RoleMethod DisableMapper;
}

internal sealed class RuleList
{
    /// <summary>
    /// PrepareError holds a RuleList instance; nothing in the code ties it to an error type.
    /// </summary>
    internal static RuleList PrepareError;
}

internal sealed class RuleMap
{
    /// <summary>
    /// DeleteMap and UpdateHelper are both RuleMap slots; the Helper suffix does not change the
    /// type.
    /// </summary>
    internal static RuleMap DeleteMap;
    internal static RuleMap UpdateHelper;
}

internal sealed class RuleMethod
{
    internal static RuleMethod InstantiateMapper;
}

internal sealed class RulesList
{
    internal static RulesList EnableMessage;
}

internal sealed class RulesMap
{
    /// <summary>
    /// RegisterSetter and LogoutMap are plain static fields, not properties, so reading or writing
    /// one runs no code.
    /// </summary>
    internal static RulesMap RegisterSetter;
    internal static RulesMap LogoutMap;
}

internal sealed class RulesMethod
{
    internal static RulesMethod PublishContainer;
}

internal sealed class SchemaMap
{
    internal static SchemaMap RemoveMethod;
}

internal sealed class SchemaMethod
{
    internal static SchemaMethod InsertHelper;
}

internal sealed class SerializerList
{
    internal static SerializerList InsertError;
}

/// <summary>
/// With StructMap, this is the widest class here: twenty slots, each typed SerializerMap whatever
/// its suffix. ResolveMap and ResolveMethod are therefore two separate fields of the same type.
/// </summary>
internal sealed class SerializerMap
{
    internal static SerializerMap ResolveMap;
    internal static SerializerMap LogoutMethod;
    internal static SerializerMap CreateMethod;
    internal static SerializerMap FillMethod;
    internal static SerializerMap SortMethod;
    internal static SerializerMap AwakeMethod;
    internal static SerializerMap ResolveMethod;
    internal static SerializerMap AddList;
    internal static SerializerMap SearchList;
    internal static SerializerMap CountList;
    internal static SerializerMap InterruptList;
    internal static SerializerMap AssetContainer;
    internal static SerializerMap FindContainer;
    internal static SerializerMap MapContainer;
    internal static SerializerMap IncludeContainer;
    internal static SerializerMap CancelContainer;
    internal static SerializerMap PublishMapper;
    internal static SerializerMap ComputeMapper;
    internal static SerializerMap AwakeMapper;
    /// <summary>
    /// Calling ToString, Equals or GetHashCode through any of these slots while it is still null
    /// throws a NullReferenceException.
    /// </summary>
    internal static SerializerMap QueryMapper;
}

internal sealed class SerializerMethod
{
    internal static SerializerMethod SortMapper;
}

internal sealed class ServerList
{
    internal static ServerList ReflectMessage;
}

internal sealed class ServerMap
{
    internal static ServerMap AwakeMap;
}

internal sealed class ServerMethod
{
    internal static ServerMethod ConcatContainer;
}

internal sealed class ServiceMap
{
    /// <summary>
    /// FillList and DefineList are ServiceMap slots; the List suffix does not make them
    /// collections.
    /// </summary>
    internal static ServiceMap FillList;
    internal static ServiceMap DefineList;
}

internal sealed class ServiceMethod
{
    internal static ServiceMethod DestroyHelper;
}

internal sealed class SetterList
{
    internal static SetterList CompareHelper;
}

internal sealed class SetterMap
{
    internal static SetterMap VerifySetter;
}

internal sealed class SetterMethod
{
    /// <summary>
    /// Two SetterMethod slots; as static fields, each holds one value shared by the whole program.
    /// </summary>
    internal static SetterMethod DisableList;
    internal static SetterMethod CallList;
}

internal sealed class SingletonMap
{
    /// <summary>
    /// ResetMethod and ReflectMethod start as null, since no static constructor here gives them
    /// values.
    /// </summary>
    internal static SingletonMap ResetMethod;
    internal static SingletonMap ReflectMethod;
}

internal sealed class SingletonMethod
{
    internal static SingletonMethod AssetHelper;
}

internal sealed class SpecificationList
{
    /// <summary>
    /// Ten SpecificationList slots, from RateHelper to PostError. Each is reference-typed, so
    /// storing one instance in two slots shares it rather than copying it.
    /// </summary>
    internal static SpecificationList RateHelper;
    internal static SpecificationList RemoveHelper;
    internal static SpecificationList SetMessage;
    internal static SpecificationList ManageMessage;
    internal static SpecificationList RateMessage;
    internal static SpecificationList PopMessage;
    internal static SpecificationList VisitError;
    internal static SpecificationList SetError;
    internal static SpecificationList MoveError;
    internal static SpecificationList PostError;
}

internal sealed class SpecificationMap
{
    /// <summary>
    /// Two SpecificationMap slots; a SpecificationList value cannot be stored here, since the
    /// classes are unrelated.
    /// </summary>
    internal static SpecificationMap EnableSetter;
    internal static SpecificationMap LoginContainer;
}

internal sealed class SpecificationMethod
{
    internal static SpecificationMethod PostList;
}

internal sealed class StateList
{
    internal static StateList IncludeHelper;
}

internal sealed class StateMap
{
    internal static StateMap DestroySetter;
}

internal sealed class StateMethod
{
    internal static StateMethod FindList;
}

internal sealed class StatusList
{
    internal static StatusList VerifyMessage;
}

internal sealed class StatusMap
{
    internal static StatusMap ValidateSetter;
}

internal sealed class StatusMethod
{
    internal static StatusMethod UpdateContainer;
}

internal sealed class StrategyList
{
    internal static StrategyList DestroyMessage;
}

internal sealed class StrategyMap
{
    internal static StrategyMap CancelSetter;
}

internal sealed class StrategyMethod
{
    internal static StrategyMethod DestroyContainer;
}

internal sealed class StructList
{
    internal static StructList FindHelper;
}

internal sealed class StructMap
{
    /// <summary>
    /// Twenty StructMap slots. Names such as SetupMethod or ConnectList are still StructMap-typed
    /// and unrelated to StructMethod or StructList.
    /// </summary>
    internal static StructMap PublishSetter;
    internal static StructMap SelectSetter;
    internal static StructMap PushSetter;
    internal static StructMap RateSetter;
    internal static StructMap CheckSetter;
    internal static StructMap StopSetter;
    internal static StructMap DestroyMap;
    internal static StructMap CustomizeMap;
    internal static StructMap ViewMap;
    internal static StructMap SetupMethod;
    internal static StructMap WriteMethod;
    internal static StructMap LoginMethod;
    internal static StructMap CollectMethod;
    internal static StructMap RegisterMethod;
    internal static StructMap ConnectList;
    internal static StructMap SetList;
    internal static StructMap ComputeList;
    internal static StructMap CalculateList;
    internal static StructMap DeleteList;
    internal static StructMap ManageList;
}

internal sealed class StructMethod
{
    internal static StructMethod ExcludeList;
}

internal sealed class StubList
{
    internal static StubList RunHelper;
}

internal sealed class StubMap
{
    internal static StubMap WriteSetter;
}

internal sealed class StubMethod
{
    /// <summary>
    /// ReflectList and IncludeList are both StubMethod slots, not StubList.
    /// </summary>
    internal static StubMethod ReflectList;
    internal static StubMethod IncludeList;
}

internal sealed class SystemList
{
    internal static SystemList InterruptHelper;
}

internal sealed class SystemMap
{
    /// <summary>
    /// Five SystemMap slots, LoginSetter to ChangeMapper, each null until assigned.
    /// </summary>
    internal static SystemMap LoginSetter;
    internal static SystemMap CalcMap;
    internal static SystemMap InsertMethod;
    internal static SystemMap EnableMethod;
    internal static SystemMap ChangeMapper;
}

internal sealed class SystemMethod
{
    internal static SystemMethod CancelList;
}

internal sealed class TagList
{
    internal static TagList ManageError;
}

internal sealed class TagMap
{
    /// <summary>
    /// Three TagMap slots; MoveList is a TagMap like the other two.
    /// </summary>
    internal static TagMap ConcatMap;
    internal static TagMap RemoveMap;
    internal static TagMap MoveList;
}

internal sealed class TagMethod
{
    internal static TagMethod ValidateMapper;
}

internal sealed class TaskMap
{
    internal static TaskMap DeleteMethod;
}

internal sealed class TaskMethod
{
    internal static TaskMethod RevertMapper;
}

internal sealed class TemplateList
{
    internal static TemplateList PostHelper;
}

internal sealed class TemplateMap
{
    internal static TemplateMap GetSetter;
    internal static TemplateMap PrepareSetter;
}

internal sealed class TemplateMethod
{
    /// <summary>
    /// Five TemplateMethod slots. TemplateMethod declares no fields of its own, so an instance held
    /// in any of them carries no data beyond its identity.
    /// </summary>
    internal static TemplateMethod QueryList;
    internal static TemplateMethod ExcludeMapper;
    internal static TemplateMethod RestartMapper;
    internal static TemplateMethod RevertHelper;
    internal static TemplateMethod PrintMessage;
}

internal sealed class TestMap
{
    internal static TestMap ChangeMap;
}

internal sealed class TestsList
{
    internal static TestsList PrepareMessage;
}

internal sealed class TestsMap
{
    internal static TestsMap MapSetter;
}

internal sealed class TestsMethod
{
    /// <summary>
    /// Two TestsMethod slots; with no Equals override, they compare equal only when they refer to
    /// the same object or are both null.
    /// </summary>
    internal static TestsMethod ReadContainer;
    internal static TestsMethod VerifyHelper;
}

internal sealed class ThreadMap
{
    internal static ThreadMap TestMethod;
}

internal sealed class ThreadMethod
{
    internal static ThreadMethod StopMapper;
}

internal sealed class TokenList
{
    internal static TokenList InvokeMessage;
}

internal sealed class TokenMap
{
    /// <summary>
    /// CloneSetter and MoveMap are TokenMap slots; TokenMethod's two slots are a separate type.
    /// </summary>
    internal static TokenMap CloneSetter;
    internal static TokenMap MoveMap;
}

internal sealed class TokenMethod
{
    internal static TokenMethod ForgotContainer;
    internal static TokenMethod VerifyMapper;
}

internal sealed class TokenizerList
{
    internal static TokenizerList TestMessage;
}

internal sealed class TokenizerMap
{
    /// <summary>
    /// Both TokenizerMap slots can be written from anywhere in the assembly, since they are
    /// internal and not readonly.
    /// </summary>
    internal static TokenizerMap RestartSetter;
    internal static TokenizerMap CancelHelper;
}

internal sealed class TokenizerMethod
{
    internal static TokenizerMethod FlushContainer;
}

internal sealed class UtilsList
{
    internal static UtilsList InvokeError;
}

internal sealed class UtilsMap
{
    internal static UtilsMap PostMap;
}

internal sealed class UtilsMethod
{
    internal static UtilsMethod SetMapper;
}

internal sealed class ValMap
{
    /// <summary>
    /// OrderMethod and ComputeError are ValMap slots; the Error suffix here names no exception
    /// type.
    /// </summary>
    internal static ValMap OrderMethod;
    internal static ValMap ComputeError;
}

internal sealed class ValMethod
{
    internal static ValMethod RunMapper;
}

internal sealed class ValueList
{
    internal static ValueList SortMessage;
}

internal sealed class ValueMap
{
    internal static ValueMap CustomizeSetter;
}

internal sealed class ValueMethod
{
    internal static ValueMethod PrepareContainer;
}

internal sealed class VisitorMap
{
    internal static VisitorMap NewMethod;
}

internal sealed class VisitorMethod
{
    internal static VisitorMethod EnableHelper;
}

internal sealed class WatcherMap
{
    /// <summary>
    /// Two WatcherMap slots, FlushMethod and PostMethod, null until set.
    /// </summary>
    internal static WatcherMap FlushMethod;
    internal static WatcherMap PostMethod;
}

internal sealed class WatcherMethod
{
    internal static WatcherMethod NewMapper;
}

internal sealed class WorkerList
{
    /// <summary>
    /// InterruptMessage and ConcatMessage are WorkerList slots, independent of each other.
    /// </summary>
    internal static WorkerList InterruptMessage;
    internal static WorkerList ConcatMessage;
}

internal sealed class WorkerMap
{
    internal static WorkerMap CallMap;
}

internal sealed class WorkerMethod
{
    internal static WorkerMethod VisitMapper;
}

internal sealed class WrapperList
{
    internal static WrapperList PatchError;
}

internal sealed class WrapperMap
{
    /// <summary>
    /// Three WrapperMap slots; TagMap is the only other class here with three.
    /// </summary>
    internal static WrapperMap StopMap;
    internal static WrapperMap ChangeMessage;
    internal static WrapperMap ConnectMessage;
}

internal sealed class WrapperMethod
{
    internal static WrapperMethod CloneMapper;
}

internal sealed class WriterMap
{
    /// <summary>
    /// ExcludeMethod is a WriterMap, so a WriterMethod instance cannot be assigned to it; the two
    /// sealed classes are unrelated.
    /// </summary>
    internal static WriterMap ExcludeMethod;
}

internal sealed class WriterMethod
{
    /// <summary>
    /// FillHelper, the last slot, is a WriterMethod and starts as null like every other field here.
    /// </summary>
    internal static WriterMethod FillHelper;
}
