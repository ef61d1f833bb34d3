/// <summary>
/// No holder in this file declares instance members, so every instance is alike and two instances
/// differ only by reference.
/// </summary>
internal sealed class AccountList
{
    /// <summary>
    /// Starts null, and nothing here assigns it, so every reader has to handle null.
    /// </summary>
    internal static AccountList CollectMessage;
}

/// <summary>
/// Because the class is sealed, the field can hold only an exact AccountMap instance or null.
/// </summary>
internal sealed class AccountMap
{
    internal static AccountMap ForgotMap;
}

/// <summary>
/// No constructor is declared, so the compiler supplies a public parameterless one. The class is
/// internal, so only this assembly can name it.
/// </summary>
internal sealed class AccountMethod
{
    internal static AccountMethod PopContainer;
}

/// <summary>
/// There are no field initializers, so no type initializer runs user code. Touching the field
/// cannot throw TypeInitializationException.
/// </summary>
internal sealed class AdapterList
{
    internal static AdapterList FlushError;
}

/// <summary>
/// The field isn't readonly, so any code in the assembly can overwrite it, and the earlier
/// reference is simply dropped.
/// </summary>
internal sealed class AdapterMap
{
    internal static AdapterMap InterruptMap;
}

internal sealed class AdapterMethod
{
    internal static AdapterMethod FlushMapper;
}

/// <summary>
/// A static slot keeps its referent alive for the life of the process until it is set back to null.
/// </summary>
internal sealed class AdvisorMap
{
    internal static AdvisorMap StopMethod;
}

internal sealed class AdvisorMethod
{
    /// <summary>
    /// These three slots are independent; assigning one leaves the other two null.
    /// </summary>
    internal static AdvisorMethod ForgotHelper;
    internal static AdvisorMethod PrepareHelper;
    internal static AdvisorMethod OrderHelper;
}

internal sealed class AlgoList
{
    /// <summary>
    /// The field is not thread-static, so every thread reads and writes the same slot.
    /// </summary>
    internal static AlgoList ReflectHelper;
}

internal sealed class AlgoMap
{
    internal static AlgoMap SetupSetter;
}

internal sealed class AlgoMethod
{
    internal static AlgoMethod InitList;
}

/// <summary>
/// Default Equals and GetHashCode are identity based, so instances work as dictionary keys only by
/// reference.
/// </summary>
internal sealed class AnnotationList
{
    internal static AnnotationList CustomizeMessage;
}

/// <summary>
/// These four fields may hold the same instance or different ones. With no state to share, aliasing
/// changes nothing.
/// </summary>
internal sealed class AnnotationMap
{
    internal static AnnotationMap InvokeMap;
    internal static AnnotationMap CallMethod;
    internal static AnnotationMap CalcMethod;
    internal static AnnotationMap CallContainer;
}

internal sealed class AnnotationMethod
{
    internal static AnnotationMethod ExcludeContainer;
}

/// <summary>
/// A reference write is atomic, so a reader sees either the old value or the new one, never a torn
/// value.
/// </summary>
internal sealed class AttrList
{
    internal static AttrList CancelMessage;
}

internal sealed class AttrMap
{
    internal static AttrMap QueryMap;
}

/// <summary>
/// No locking guards the slot. Two threads assigning at once leave whichever write lands last.
/// </summary>
internal sealed class AttrMethod
{
    internal static AttrMethod NewContainer;
}

internal sealed class AttributeList
{
    internal static AttributeList AwakeMessage;
}

/// <summary>
/// The field's name says nothing about its contents; the type only allows an AttributeMap or null.
/// </summary>
internal sealed class AttributeMap
{
    internal static AttributeMap ViewSetter;
}

internal sealed class AttributeMethod
{
    internal static AttributeMethod AwakeContainer;
}

internal sealed class AuthenticationList
{
    internal static AuthenticationList FlushHelper;
}

/// <summary>
/// Each of the two slots starts null on its own.
/// </summary>
internal sealed class AuthenticationMap
{
    internal static AuthenticationMap UpdateSetter;
    internal static AuthenticationMap CalcMessage;
}

/// <summary>
/// These are separate slots of one type; clearing one does not clear the other.
/// </summary>
internal sealed class AuthenticationMethod
{
    internal static AuthenticationMethod WriteList;
    internal static AuthenticationMethod RunContainer;
}

internal sealed class BaseList
{
    internal static BaseList AddMessage;
}

internal sealed class BaseMap
{
    internal static BaseMap InitSetter;
}

internal sealed class BaseMethod
{
    internal static BaseMethod InsertContainer;
}

/// <summary>
/// The class is sealed, so no subclass can add state behind this field's type.
/// </summary>
internal sealed class BridgeList
{
    internal static BridgeList TestError;
}

internal sealed class BridgeMap
{
    internal static BridgeMap ResetMap;
}

internal sealed class BridgeMethod
{
    internal static BridgeMethod CalcMapper;
}

/// <summary>
/// The class holds no instance data, so a single instance is enough for any slot that wants one.
/// </summary>
internal sealed class BroadcasterMap
{
    internal static BroadcasterMap CustomizeMethod;
}

internal sealed class BroadcasterMethod
{
    internal static BroadcasterMethod SetHelper;
}

internal sealed class CallbackList
{
    internal static CallbackList SelectMessage;
}

/// <summary>
/// Two independent slots; either one may be null while the other is set.
/// </summary>
internal sealed class CallbackMap
{
    internal static CallbackMap NewSetter;
    internal static CallbackMap PushMap;
}

internal sealed class CallbackMethod
{
    internal static CallbackMethod StartContainer;
}

internal sealed class CandidateList
{
    internal static CandidateList StopMessage;
}

/// <summary>
/// Three slots of one type. Reading any of them before assignment yields null.
/// </summary>
internal sealed class CandidateMap
{
    internal static CandidateMap SelectMap;
    internal static CandidateMap ComputeContainer;
    internal static CandidateMap PushError;
}

internal sealed class CandidateMethod
{
    internal static CandidateMethod ConnectMapper;
}

/// <summary>
/// Every field is static, so nothing depends on creating a ClassMap instance to reach them.
/// </summary>
internal sealed class ClassMap
{
    internal static ClassMap CancelMethod;
    internal static ClassMap OrderList;
    internal static ClassMap CountMapper;
}

internal sealed class ClassMethod
{
    internal static ClassMethod GetHelper;
}

internal sealed class ClientMap
{
    internal static ClientMap MoveMethod;
    internal static ClientMap InsertMapper;
}

internal sealed class ClientMethod
{
    internal static ClientMethod InterruptMapper;
}

internal sealed class CodeList
{
    internal static CodeList ListMessage;
}

internal sealed class CodeMap
{
    internal static CodeMap WriteMap;
}

internal sealed class CodeMethod
{
    internal static CodeMethod StopContainer;
}

internal sealed class CollectionList
{
    internal static CollectionList DeleteHelper;
}

internal sealed class CollectionMap
{
    internal static CollectionMap OrderSetter;
}

internal sealed class CollectionMethod
{
    internal static CollectionMethod TestList;
}

/// <summary>
/// Comparisons with == use reference equality, because the class defines no operator.
/// </summary>
internal sealed class ComparatorList
{
    internal static ComparatorList RegisterHelper;
}

internal sealed class ComparatorMap
{
    internal static ComparatorMap ComputeSetter;
}

internal sealed class ComparatorMethod
{
    internal static ComparatorMethod CustomizeList;
}

internal sealed class ComposerList
{
    internal static ComposerList EnableError;
}

internal sealed class ComposerMap
{
    internal static ComposerMap PatchMap;
}

internal sealed class ComposerMethod
{
    internal static ComposerMethod GetMapper;
    internal static ComposerMethod PostMessage;
}

/// <summary>
/// Storing the same instance here and elsewhere creates no copy, only another reference.
/// </summary>
internal sealed class ConfigMap
{
    internal static ConfigMap DefineMethod;
}

internal sealed class ConfigMethod
{
    internal static ConfigMethod CheckMapper;
}

internal sealed class ConfigurationList
{
    internal static ConfigurationList ExcludeError;
}

/// <summary>
/// Four independent slots. Nothing here requires them to be set together or in any order.
/// </summary>
internal sealed class ConfigurationMap
{
    internal static ConfigurationMap RestartMap;
    internal static ConfigurationMap QueryMethod;
    internal static ConfigurationMap CompareList;
    internal static ConfigurationMap SearchContainer;
}

internal sealed class ConfigurationMethod
{
    internal static ConfigurationMethod PopMapper;
}

internal sealed class ConnectionMap
{
    internal static ConnectionMap MapMethod;
}

/// <summary>
/// The three slots share no storage, so each needs its own assignment.
/// </summary>
internal sealed class ConnectionMethod
{
    internal static ConnectionMethod SortHelper;
    internal static ConnectionMethod SearchHelper;
    internal static ConnectionMethod IncludeMessage;
}

internal sealed class ConsumerMap
{
    internal static ConsumerMap IncludeMethod;
}

internal sealed class ConsumerMethod
{
    internal static ConsumerMethod AddHelper;
}

internal sealed class ContainerList
{
    internal static ContainerList QueryHelper;
}

internal sealed class ContainerMap
{
    internal static ContainerMap InvokeSetter;
}

internal sealed class ContainerMethod
{
    internal static ContainerMethod InstantiateList;
}

/// <summary>
/// Reading the four error slots before assignment gives null for each one.
/// </summary>
internal sealed class ContextList
{
    internal static ContextList DestroyError;
    internal static ContextList AwakeError;
    internal static ContextList CompareError;
    internal static ContextList WriteError;
}

/// <summary>
/// The slots are separate; the same instance may sit in both without conflict.
/// </summary>
internal sealed class ContextMap
{
    internal static ContextMap RateMap;
    internal static ContextMap InstantiateMessage;
}

internal sealed class ContextMethod
{
    internal static ContextMethod SetupMapper;
}

internal sealed class CreatorMap
{
    internal static CreatorMap RestartMethod;
}

internal sealed class CreatorMethod
{
    internal static CreatorMethod ReadHelper;
}

internal sealed class CustomerList
{
    internal static CustomerList PublishError;
}

internal sealed class CustomerMap
{
    internal static CustomerMap ExcludeMap;
}

internal sealed class CustomerMethod
{
    internal static CustomerMethod EnableMapper;
    internal static CustomerMethod ReadMapper;
}

internal sealed class DatabaseList
{
    internal static DatabaseList ComputeMessage;
}

/// <summary>
/// Four separate slots. Setting one to null releases only that reference.
/// </summary>
internal sealed class DatabaseMap
{
    internal static DatabaseMap ReflectSetter;
    internal static DatabaseMap ConnectMap;
    internal static DatabaseMap DisableMap;
    internal static DatabaseMap UpdateMapper;
}

internal sealed class DatabaseMethod
{
    internal static DatabaseMethod MoveContainer;
}

internal sealed class DecoratorList
{
    internal static DecoratorList FindMessage;
}

internal sealed class DecoratorMap
{
    internal static DecoratorMap AssetMap;
}

internal sealed class DecoratorMethod
{
    internal static DecoratorMethod CustomizeContainer;
}

internal sealed class DefinitionList
{
    internal static DefinitionList VisitMessage;
}

/// <summary>
/// Twenty independent static slots, all null until assigned. Each one holds a DefinitionMap or
/// null, whatever its name suggests.
/// </summary>
internal sealed class DefinitionMap
{
    internal static DefinitionMap DeleteSetter;
    internal static DefinitionMap SearchMap;
    internal static DefinitionMap CountMap;
    internal static DefinitionMap UpdateMap;
    internal static DefinitionMap EnableMap;
    internal static DefinitionMap CheckMap;
    internal static DefinitionMap ReflectMap;
    internal static DefinitionMap RevertMap;
    internal static DefinitionMap DisableMethod;
    internal static DefinitionMap SetMethod;
    internal static DefinitionMap CountMethod;
    internal static DefinitionMap ForgotMethod;
    internal static DefinitionMap CompareMethod;
    internal static DefinitionMap StartMethod;
    internal static DefinitionMap ConcatMethod;
    internal static DefinitionMap SortList;
    internal static DefinitionMap AssetList;
    internal static DefinitionMap RegisterList;
    internal static DefinitionMap ResetList;
    internal static DefinitionMap RunList;
}

internal sealed class DefinitionMethod
{
    internal static DefinitionMethod ChangeContainer;
}

internal sealed class DescriptorMethod
{
    internal static DescriptorMethod ConnectHelper;
}

internal sealed class DicList
{
    internal static DicList ListHelper;
}

internal sealed class DicMap
{
    internal static DicMap AwakeSetter;
}

internal sealed class DicMethod
{
    internal static DicMethod MapList;
}

internal sealed class DispatcherList
{
    internal static DispatcherList TestHelper;
}

internal sealed class DispatcherMap
{
    internal static DispatcherMap CountSetter;
}

internal sealed class DispatcherMethod
{
    internal static DispatcherMethod DestroyList;
}

internal sealed class ErrorList
{
    internal static ErrorList SelectHelper;
}

internal sealed class ErrorMap
{
    internal static ErrorMap SearchSetter;
}

internal sealed class ErrorMethod
{
    internal static ErrorMethod SetupList;
}

internal sealed class EventList
{
    internal static EventList CreateMessage;
}

/// <summary>
/// Three slots, with no ordering between their assignments.
/// </summary>
internal sealed class EventMap
{
    internal static EventMap ManageSetter;
    internal static EventMap CalculateMapper;
    internal static EventMap DefineHelper;
}

/// <summary>
/// The two slots are independent and both start null.
/// </summary>
internal sealed class EventMethod
{
    internal static EventMethod ConnectContainer;
    internal static EventMethod DisableContainer;
}

internal sealed class ExceptionMap
{
    internal static ExceptionMap AssetMethod;
}

internal sealed class ExceptionMethod
{
    internal static ExceptionMethod IncludeMapper;
}

internal sealed class ExporterList
{
    internal static ExporterList DeleteMessage;
}

internal sealed class ExporterMap
{
    internal static ExporterMap VerifyMap;
}

internal sealed class ExporterMethod
{
    internal static ExporterMethod ResolveContainer;
}

internal sealed class ExpressionList
{
    internal static ExpressionList LogoutMessage;
}

/// <summary>
/// Twenty slots of one type. None is initialized here, so all start null and stay null until
/// written.
/// </summary>
internal sealed class ExpressionMap
{
    internal static ExpressionMap FlushSetter;
    internal static ExpressionMap CalculateSetter;
    internal static ExpressionMap ResolveSetter;
    internal static ExpressionMap ResetSetter;
    internal static ExpressionMap OrderMap;
    internal static ExpressionMap PublishMap;
    internal static ExpressionMap RunMap;
    internal static ExpressionMap ReadMethod;
    internal static ExpressionMap CheckMethod;
    internal static ExpressionMap ViewMethod;
    internal static ExpressionMap CalcList;
    internal static ExpressionMap FlushList;
    internal static ExpressionMap RestartList;
    internal static ExpressionMap InvokeContainer;
    internal static ExpressionMap AddContainer;
    internal static ExpressionMap FillMessage;
    internal static ExpressionMap MoveMessage;
    internal static ExpressionMap LoginMessage;
    internal static ExpressionMap RemoveMessage;
    internal static ExpressionMap NewMessage;
}

internal sealed class ExpressionMethod
{
    internal static ExpressionMethod FillContainer;
}

internal sealed class FacadeMap
{
    internal static FacadeMap InstantiateMethod;
}

internal sealed class FacadeMethod
{
    internal static FacadeMethod ReflectMapper;
}

internal sealed class FactoryList
{
    internal static FactoryList RegisterMessage;
}

internal sealed class FactoryMap
{
    internal static FactoryMap InsertMap;
}

internal sealed class FactoryMethod
{
    internal static FactoryMethod InitContainer;
}

internal sealed class FieldList
{
    internal static FieldList StartError;
}

internal sealed class FieldMap
{
    internal static FieldMap IncludeMap;
    internal static FieldMap ResetHelper;
}

/// <summary>
/// Six separate slots; writing any one affects none of the others.
/// </summary>
internal sealed class FieldMethod
{
    internal static FieldMethod PushMapper;
    internal static FieldMethod CountHelper;
    internal static FieldMethod ResolveHelper;
    internal static FieldMethod CloneHelper;
    internal static FieldMethod CollectHelper;
    internal static FieldMethod ResolveError;
}

internal sealed class FilterList
{
    internal static FilterList ValidateMessage;
}

internal sealed class FilterMap
{
    internal static FilterMap SetMap;
}

internal sealed class FilterMethod
{
    internal static FilterMethod PatchContainer;
}

/// <summary>
/// Three independent slots, each starting null.
/// </summary>
internal sealed class GetterList
{
    internal static GetterList QueryMessage;
    internal static GetterList PrintError;
    internal static GetterList DisableError;
}

internal sealed class GetterMap
{
    internal static GetterMap ConcatSetter;
}

internal sealed class GetterMethod
{
    internal static GetterMethod SelectContainer;
}

/// <summary>
/// Each slot is shared by every thread, with no synchronization around writes.
/// </summary>
internal sealed class GlobalList
{
    internal static GlobalList InitMessage;
    internal static GlobalList CalculateError;
    internal static GlobalList CloneError;
}

internal sealed class GlobalMap
{
    internal static GlobalMap SortMap;
}

internal sealed class GlobalMethod
{
    internal static GlobalMethod CloneContainer;
}

internal sealed class HelperList
{
    internal static HelperList CallHelper;
}

internal sealed class HelperMap
{
    internal static HelperMap AssetSetter;
}

internal sealed class HelperMethod
{
    internal static HelperMethod EnableList;
}

/// <summary>
/// Three slots. Holding the same instance in more than one is allowed and carries no meaning in
/// this type.
/// </summary>
internal sealed class IdentifierMap
{
    internal static IdentifierMap VerifyMethod;
    internal static IdentifierMap InsertList;
    internal static IdentifierMap RegisterContainer;
}

internal sealed class IdentifierMethod
{
    internal static IdentifierMethod ResetMapper;
}

internal sealed class ImporterList
{
    internal static ImporterList SortError;
}

internal sealed class ImporterMap
{
    internal static ImporterMap CalculateMap;
}

internal sealed class ImporterMethod
{
    internal static ImporterMethod DefineMapper;
}

internal sealed class IndexerMap
{
    internal static IndexerMap RevertMethod;
}

internal sealed class IndexerMethod
{
    internal static IndexerMethod ComputeHelper;
}

internal sealed class InfoList
{
    internal static InfoList SelectError;
}

/// <summary>
/// Twelve independent slots, all null at start. Nothing here ties any one to another.
/// </summary>
internal sealed class InfoMap
{
    internal static InfoMap InitMap;
    internal static InfoMap FindMap;
    internal static InfoMap CollectMap;
    internal static InfoMap RegisterMap;
    internal static InfoMap GetMethod;
    internal static InfoMap PatchMethod;
    internal static InfoMap ValidateMethod;
    internal static InfoMap LogoutList;
    internal static InfoMap InvokeList;
    internal static InfoMap UpdateList;
    internal static InfoMap ListList;
    internal static InfoMap PrepareMapper;
}

internal sealed class InfoMethod
{
    internal static InfoMethod CallMapper;
}

internal sealed class InitializerList
{
    internal static InitializerList ResetMessage;
}

internal sealed class InitializerMap
{
    internal static InitializerMap ReadMap;
}

internal sealed class InitializerMethod
{
    internal static InitializerMethod CheckContainer;
}

internal sealed class InstanceList
{
    internal static InstanceList ReadError;
}

internal sealed class InstanceMap
{
    internal static InstanceMap ValidateMap;
}

internal sealed class InstanceMethod
{
    internal static InstanceMethod ForgotMapper;
}

internal sealed class InterceptorList
{
    internal static InterceptorList CalculateMessage;
}

internal sealed class InterceptorMap
{
    internal static InterceptorMap CreateMap;
    internal static InterceptorMap ResolveMessage;
}

internal sealed class InterceptorMethod
{
    internal static InterceptorMethod ManageContainer;
}

internal sealed class InterpreterMap
{
    internal static InterpreterMap SelectMethod;
    internal static InterpreterMap InitMethod;
}

internal sealed class InterpreterMethod
{
    internal static InterpreterMethod ConcatMapper;
}

internal sealed class InvocationMap
{
    internal static InvocationMap ConnectMethod;
}

internal sealed class InvocationMethod
{
    internal static InvocationMethod RegisterMapper;
}

internal sealed class IssuerList
{
    internal static IssuerList ValidateError;
}

internal sealed class IssuerMap
{
    internal static IssuerMap NewMap;
    internal static IssuerMap AwakeList;
}

internal sealed class IssuerMethod
{
    internal static IssuerMethod CustomizeMapper;
    internal static IssuerMethod RateMapper;
}

internal sealed class ItemList
{
    internal static ItemList CheckMessage;
}

internal sealed class ItemMap
{
    internal static ItemMap SetupMap;
}

internal sealed class ItemMethod
{
    internal static ItemMethod ListContainer;
}

internal sealed class IteratorList
{
    internal static IteratorList DisableMessage;
}

/// <summary>
/// Eleven separate slots of one sealed type. Each holds exactly an IteratorMap or null.
/// </summary>
internal sealed class IteratorMap
{
    internal static IteratorMap PatchSetter;
    internal static IteratorMap ComputeMethod;
    internal static IteratorMap PopMethod;
    internal static IteratorMap ListMethod;
    internal static IteratorMap PrepareList;
    internal static IteratorMap AddMapper;
    internal static IteratorMap SearchMapper;
    internal static IteratorMap PostMapper;
    internal static IteratorMap ChangeHelper;
    internal static IteratorMap CallMessage;
    internal static IteratorMap DeleteError;
}

internal sealed class IteratorMethod
{
    internal static IteratorMethod SetContainer;
}

internal sealed class ListMap
{
    internal static ListMap InstantiateSetter;
}

internal sealed class ListenerList
{
    internal static ListenerList WriteMessage;
}

internal sealed class ListenerMap
{
    internal static ListenerMap InterruptSetter;
}

internal sealed class ListenerMethod
{
    internal static ListenerMethod QueryContainer;
}

internal sealed class ManagerList
{
    internal static ManagerList NewHelper;
}

/// <summary>
/// Three slots, each null until written.
/// </summary>
internal sealed class ManagerMap
{
    internal static ManagerMap TestSetter;
    internal static ManagerMap FillMap;
    internal static ManagerMap CompareMap;
}

/// <summary>
/// Twenty static slots. Because ManagerMethod has no state, what any of them holds can only be told
/// apart by identity.
/// </summary>
internal sealed class ManagerMethod
{
    internal static ManagerMethod PrintContainer;
    internal static ManagerMethod LogoutContainer;
    internal static ManagerMethod VisitContainer;
    internal static ManagerMethod InstantiateContainer;
    internal static ManagerMethod SortContainer;
    internal static ManagerMethod CalcContainer;
    internal static ManagerMethod TestContainer;
    internal static ManagerMethod PushContainer;
    internal static ManagerMethod RestartContainer;
    internal static ManagerMethod PrintMapper;
    internal static ManagerMethod CreateMapper;
    internal static ManagerMethod FillMapper;
    internal static ManagerMethod AssetMapper;
    internal static ManagerMethod DestroyMapper;
    internal static ManagerMethod CompareMapper;
    internal static ManagerMethod TestMapper;
    internal static ManagerMethod PublishHelper;
    internal static ManagerMethod ManageHelper;
    internal static ManagerMethod ValidateHelper;
    internal static ManagerMethod ExcludeHelper;
}

internal sealed class MapMap
{
    internal static MapMap SetSetter;
}

internal sealed class MapperList
{
    internal static MapperList LoginHelper;
}

internal sealed class MapperMap
{
    internal static MapperMap SortSetter;
}

internal sealed class MapperMethod
{
    internal static MapperMethod ForgotList;
}

/// <summary>
/// Four separate error slots, all null until assigned.
/// </summary>
internal sealed class MappingList
{
    internal static MappingList QueryError;
    internal static MappingList LoginError;
    internal static MappingList CallError;
    internal static MappingList CalcError;
}

internal sealed class MappingMap
{
    internal static MappingMap PopMap;
}

internal sealed class MappingMethod
{
    internal static MappingMethod LoginMapper;
}

internal sealed class MerchantList
{
    internal static MerchantList SetupMessage;
}

internal sealed class MerchantMap
{
    internal static MerchantMap IncludeSetter;
    internal static MerchantMap ListSetter;
}

internal sealed class MerchantMethod
{
    internal static MerchantMethod SetupContainer;
}

internal sealed class MessageList
{
    internal static MessageList CalcHelper;
}

internal sealed class MessageMap
{
    internal static MessageMap AddSetter;
}

/// <summary>
/// Five independent slots; a null in one says nothing about the others.
/// </summary>
internal sealed class MessageMethod
{
    internal static MessageMethod ReadList;
    internal static MessageMethod LoginList;
    internal static MessageMethod StartList;
    internal static MessageMethod CheckList;
    internal static MessageMethod InterruptContainer;
}

internal sealed class MethodList
{
    internal static MethodList WriteHelper;
}

internal sealed class MethodMap
{
    internal static MethodMap DefineSetter;
}

internal sealed class MethodMethod
{
    internal static MethodMethod VerifyList;
}

internal sealed class MockList
{
    internal static MockList CalculateHelper;
}

internal sealed class MockMap
{
    internal static MockMap ForgotSetter;
}

internal sealed class MockMethod
{
    internal static MockMethod SelectList;
}

/// <summary>
/// Four slots, each read and written without locking.
/// </summary>
internal sealed class ModelList
{
    internal static ModelList SearchMessage;
    internal static ModelList CountMessage;
    internal static ModelList GetMessage;
    internal static ModelList ForgotMessage;
}

internal sealed class ModelMap
{
    internal static ModelMap FindSetter;
}

internal sealed class ModelMethod
{
    internal static ModelMethod EnableContainer;
}

/// <summary>
/// Ten independent slots, all starting null.
/// </summary>
internal sealed class ObjectMap
{
    internal static ObjectMap SearchMethod;
    internal static ObjectMap PublishMethod;
    internal static ObjectMap GetList;
    internal static ObjectMap PublishList;
    internal static ObjectMap ResolveList;
    internal static ObjectMap ValidateList;
    internal static ObjectMap CloneList;
    internal static ObjectMap ViewList;
    internal static ObjectMap WriteMapper;
    internal static ObjectMap DeleteMapper;
}

internal sealed class ObjectMethod
{
    internal static ObjectMethod CancelMapper;
}

internal sealed class ObserverMap
{
    internal static ObserverMap RateMethod;
    internal static ObserverMap RateList;
}

internal sealed class ObserverMethod
{
    internal static ObserverMethod InvokeHelper;
}

internal sealed class PageMap
{
    internal static PageMap PushMethod;
    internal static PageMap FindMethod;
}

internal sealed class PageMethod
{
    internal static PageMethod RemoveMapper;
    internal static PageMethod PrintHelper;
    internal static PageMethod VisitHelper;
    internal static PageMethod PatchMessage;
}

internal sealed class ParamList
{
    internal static ParamList StopHelper;
}

internal sealed class ParamMap
{
    internal static ParamMap CalcSetter;
    internal static ParamMap VerifyContainer;
}

/// <summary>
/// Eleven separate slots of one sealed type, none of them initialized here.
/// </summary>
internal sealed class ParamMethod
{
    internal static ParamMethod RemoveList;
    internal static ParamMethod NewList;
    internal static ParamMethod RevertList;
    internal static ParamMethod CollectContainer;
    internal static ParamMethod ResetContainer;
    internal static ParamMethod ViewContainer;
    internal static ParamMethod OrderMapper;
    internal static ParamMethod StartMapper;
    internal static ParamMethod PushHelper;
    internal static ParamMethod StartHelper;
    internal static ParamMethod MapHelper;
}

internal sealed class ParameterMap
{
    internal static ParameterMap PrintMethod;
}

internal sealed class ParameterMethod
{
    internal static ParameterMethod InitMapper;
    internal static ParameterMethod ViewMessage;
}

internal sealed class ParamsList
{
    internal static ParamsList PushMessage;
}

internal sealed class ParamsMap
{
    internal static ParamsMap RevertSetter;
}

internal sealed class ParamsMethod
{
    internal static ParamsMethod PostContainer;
}

internal sealed class ParserList
{
    internal static ParserList RunMessage;
}

internal sealed class ParserMap
{
    internal static ParserMap LoginMap;
    internal static ParserMap CreateHelper;
}

internal sealed class ParserMethod
{
    internal static ParserMethod RevertContainer;
}

internal sealed class PolicyMap
{
    internal static PolicyMap VisitMethod;
}

internal sealed class PolicyMethod
{
    internal static PolicyMethod FindMapper;
    internal static PolicyMethod CloneMessage;
}

internal sealed class PoolMap
{
    internal static PoolMap AddMethod;
}

internal sealed class PoolMethod
{
    internal static PoolMethod ListMapper;
}

internal sealed class PredicateList
{
    internal static PredicateList PopHelper;
    internal static PredicateList InitHelper;
}

internal sealed class PredicateMap
{
    internal static PredicateMap ReadSetter;
}

internal sealed class PredicateMethod
{
    internal static PredicateMethod PatchList;
}

internal sealed class PrinterList
{
    internal static PrinterList ViewHelper;
}

internal sealed class PrinterMap
{
    internal static PrinterMap CompareSetter;
}

internal sealed class PrinterMethod
{
    internal static PrinterMethod CollectList;
}

internal sealed class ProcMap
{
    internal static ProcMap ChangeList;
}

internal sealed class ProcMethod
{
    internal static ProcMethod AwakeHelper;
}

internal sealed class ProccesorList
{
    internal static ProccesorList CompareMessage;
}

internal sealed class ProccesorMap
{
    internal static ProccesorMap RunSetter;
}

internal sealed class ProccesorMethod
{
    internal static ProccesorMethod CompareContainer;

    /// <summary>
    /// Fills the format's numbered places with the table's entries.
    /// </summary>
    internal static string DisableSetter(string format, string[] table, ProccesorMethod container) => string.Format(format, table);
}

/// <summary>
/// Two slots that can each be null on their own.
/// </summary>
internal sealed class ProcessList
{
    internal static ProcessList PatchHelper;
    internal static ProcessList CustomizeHelper;
}

internal sealed class ProcessMap
{
    internal static ProcessMap InsertSetter;
    internal static ProcessMap RemoveContainer;
}

internal sealed class ProcessMethod
{
    internal static ProcessMethod PushList;
}

internal sealed class ProducerList
{
    internal static ProducerList DefineMessage;
    internal static ProducerList LogoutError;
    internal static ProducerList VerifyError;
}

/// <summary>
/// Fourteen independent slots. Overwriting one drops only that slot's earlier reference.
/// </summary>
internal sealed class ProducerMap
{
    internal static ProducerMap ExcludeSetter;
    internal static ProducerMap RemoveSetter;
    internal static ProducerMap ComputeMap;
    internal static ProducerMap CancelMap;
    internal static ProducerMap CountContainer;
    internal static ProducerMap OrderMessage;
    internal static ProducerMap InsertMessage;
    internal static ProducerMap ReadMessage;
    internal static ProducerMap PublishMessage;
    internal static ProducerMap RestartMessage;
    internal static ProducerMap RevertMessage;
    internal static ProducerMap ChangeError;
    internal static ProducerMap ConnectError;
    internal static ProducerMap AssetError;
}

internal sealed class ProducerMethod
{
    internal static ProducerMethod GetContainer;
    internal static ProducerMethod PatchMapper;
}

internal sealed class ProductList
{
    internal static ProductList OrderError;
}

internal sealed class ProductMap
{
    internal static ProductMap ManageMap;
    internal static ProductMap InstantiateHelper;
}

internal sealed class ProductMethod
{
    internal static ProductMethod InvokeMapper;
}

internal sealed class PropertyMap
{
    internal static PropertyMap UpdateMethod;
}

internal sealed class PropertyMethod
{
    internal static PropertyMethod ViewMapper;
}

internal sealed class PrototypeList
{
    internal static PrototypeList MapMessage;
}

internal sealed class PrototypeMap
{
    internal static PrototypeMap AddMap;
}

internal sealed class PrototypeMethod
{
    internal static PrototypeMethod RateContainer;
}

internal sealed class ProxyMap
{
    internal static ProxyMap ManageMethod;
}

internal sealed class ProxyMethod
{
    internal static ProxyMethod LogoutHelper;
}

internal sealed class PublisherMap
{
    internal static PublisherMap PrintList;
}

internal sealed class PublisherMethod
{
    internal static PublisherMethod MoveHelper;
}

internal sealed class QueueList
{
    internal static QueueList SetupError;
}

internal sealed class QueueMap
{
    internal static QueueMap CloneMap;
}

internal sealed class QueueMethod
{
    internal static QueueMethod MoveMapper;
}

internal sealed class ReaderList
{
    internal static ReaderList RestartHelper;
}

internal sealed class ReaderMap
{
    internal static ReaderMap StartSetter;
    internal static ReaderMap LogoutMapper;
}

internal sealed class ReaderMethod
{
    internal static ReaderMethod CreateContainer;
}

internal sealed class RecordList
{
    internal static RecordList AssetMessage;
}

internal sealed class RecordMap
{
    internal static RecordMap PopSetter;
}

internal sealed class RecordMethod
{
    internal static RecordMethod OrderContainer;
}

internal sealed class RefMap
{
    internal static RefMap ChangeMethod;
}

internal sealed class RefMethod
{
    internal static RefMethod CollectMapper;
    internal static RefMethod AddError;
    internal static RefMethod SearchError;
}

/// <summary>
/// Five separate slots, each null until something writes it.
/// </summary>
internal sealed class RegList
{
    internal static RegList ExcludeMessage;
    internal static RegList CountError;
    internal static RegList UpdateError;
    internal static RegList GetError;
    internal static RegList ForgotError;
}

internal sealed class RegMap
{
    internal static RegMap DefineMap;
}

internal sealed class RegMethod
{
    internal static RegMethod ValidateContainer;
}

internal sealed class RegistryMap
{
    internal static RegistryMap VisitList;
    internal static RegistryMap CreateList;
}

internal sealed class RegistryMethod
{
    internal static RegistryMethod SetupHelper;
}

internal sealed class ReponseList
{
    internal static ReponseList CheckHelper;
}

/// <summary>
/// Twenty slots, all null at start. Any of them may alias the same instance without effect.
/// </summary>
internal sealed class ReponseMap
{
    internal static ReponseMap MoveSetter;
    internal static ReponseMap QuerySetter;
    internal static ReponseMap CollectSetter;
    internal static ReponseMap InstantiateMap;
    internal static ReponseMap GetMap;
    internal static ReponseMap PrepareMap;
    internal static ReponseMap StartMap;
    internal static ReponseMap InvokeMethod;
    internal static ReponseMap PrepareMethod;
    internal static ReponseMap DestroyMethod;
    internal static ReponseMap CalculateMethod;
    internal static ReponseMap RunMethod;
    internal static ReponseMap InterruptMethod;
    internal static ReponseMap StopList;
    internal static ReponseMap DefineContainer;
    internal static ReponseMap ReflectContainer;
    internal static ReponseMap SelectMapper;
    internal static ReponseMap ResolveMapper;
    internal static ReponseMap MapMapper;
    internal static ReponseMap DisableHelper;
}

internal sealed class ReponseMethod
{
    internal static ReponseMethod PopList;
}

internal sealed class RepositoryList
{
    internal static RepositoryList ConcatHelper;
}

/// <summary>
/// Two independent slots with no order required between their writes.
/// </summary>
internal sealed class RepositoryMap
{
    internal static RepositoryMap CallSetter;
    internal static RepositoryMap PostSetter;
}

/// <summary>
/// Two separate slots, both null until assigned.
/// </summary>
internal sealed class RepositoryMethod
{
    internal static RepositoryMethod ConcatList;
    internal static RepositoryMethod ManageMapper;
}

internal sealed class RequestList
{
    internal static RequestList FlushMessage;
}

internal sealed class RequestMap
{
    internal static RequestMap VisitMap;
}

internal sealed class RequestMethod
{
    internal static RequestMethod DeleteContainer;
}

internal sealed class ResolverList
{
    internal static ResolverList StartMessage;
}
