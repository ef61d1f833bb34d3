using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using VelreLio.Definitions;
using VelreLio.Resolver;
using RalneVex.Maps;
using RalneVex.Watchers;
using RalneVex.Dictionaries;
using RalneVex.Authentication;
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.Shared;

namespace VelreLio.Expressions
{
    /// <summary>
    /// Holds a string table and a value built from it, both set once in the static constructor and
    /// never reassigned.
    /// </summary>
    internal static class ResolverModelExpression
    {
        private static readonly string[] callbackModel;

        private static readonly string m_PrinterModel;

        /// <summary>
        /// The runtime runs this once, before the first use of any member. NoInlining, here and on
        /// every method, keeps each method out of its callers' JIT output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ResolverModelExpression()
        {
            // These four calls run before any InterruptDatabase call below. Moving them after the
            // table would build the table first.
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
            AccountIteratorFactory.CalculateDatabase();
            InitializerSpecificationResolver.OrderTemplate();
            // C# binds + and - tighter than ^, so a - b ^ c is (a - b) ^ c. One argument,
            // -1320786370 - 1337692625, is -2658478995, below int.MinValue. Without unchecked,
            // that constant overflow is a compile error. With it, the value wraps silently. The
            // table holds 19 entries in a fixed order, so inserting or removing one shifts the
            // index of every later entry.
            callbackModel = unchecked(new string[]
            {
                AccountIteratorFactory.InterruptDatabase(-(-1527011254) ^ 1526996798),
                AccountIteratorFactory.InterruptDatabase(296704997 ^ 1454838191 ^ 1192756384),
                AccountIteratorFactory.InterruptDatabase(1799465767 - 1675685153 ^ 123793664),
                AccountIteratorFactory.InterruptDatabase(497348677 ^ 497336175),
                AccountIteratorFactory.InterruptDatabase(2102860848 ^ 2102874998),
                AccountIteratorFactory.InterruptDatabase(-400443788 ^ -400426726),
                AccountIteratorFactory.InterruptDatabase(~1487604653 ^ -1487619108),
                AccountIteratorFactory.InterruptDatabase(2043072712 ^ 2043057642),
                AccountIteratorFactory.InterruptDatabase(-255354115 ^ -255339177),
                AccountIteratorFactory.InterruptDatabase(-406418981 ^ -406403481),
                AccountIteratorFactory.InterruptDatabase(212722249 ^ 988800654 ^ 910308417),
                AccountIteratorFactory.InterruptDatabase(-1666686970 ^ -1666699310),
                AccountIteratorFactory.InterruptDatabase(649501481 ^ 649516251),
                AccountIteratorFactory.InterruptDatabase(-1062831691 + 1991198404 ^ 928354431),
                AccountIteratorFactory.InterruptDatabase(1817091081 ^ 1817103409),
                AccountIteratorFactory.InterruptDatabase(851607422 ^ 851586852),
                AccountIteratorFactory.InterruptDatabase(~-1325243363 ^ 1325258520),
                AccountIteratorFactory.InterruptDatabase(-1320786370 - 1337692625 ^ 1636473543),
                AccountIteratorFactory.InterruptDatabase(1519813127 ^ 1519832809)
            });
            // Must follow the table's assignment, because callbackModel is passed in here. Placed
            // earlier, it would receive null.
            m_PrinterModel = ProccesorMethod.DisableSetter(AccountIteratorFactory.InterruptDatabase(296704997 ^ 1454838191 ^ 1192755570), callbackModel, ProccesorMethod.CompareContainer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteFile(MerchantSpecificationDef parentTran, CaseFileDbModel model, long deleteFilesActionId)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DefineAnnotation(MerchantSpecificationDef setup,
                                                  CaseFileDbModel pol,
                                                  CollectionReponse serv,
                                                  UserLoginOptionType cfg2,
                                                  out AssetPipelineDbModel visPipeline)
        {
            // An out parameter has to be assigned on every path before the method returns.
            visPipeline = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SearchAnnotation(MerchantSpecificationDef info,
                                            CaseFileDbModel map,
                                            UserLoginOptionType control)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Update(MerchantSpecificationDef parentTran,
                                CaseFileDbModel model,
                                IEnumerable<ThreadAccess> fields, UserLoginOptionType licenseCheck)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DbSqlText CancelAnnotation(InvocationModel reference)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IReadOnlyList<CaseFileDbModel> ConnectAnnotation(RoleAnnotationMapping instance,
                                                                                InvocationModel pred)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<IReadOnlyList<CaseFileDbModel>> VerifyAnnotation(RoleAnnotationMapping mapping,
                                                                                                      InvocationModel second)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static CaseFileDbModel FlushAnnotation(RoleAnnotationMapping setup,
                                                          long pred_High,
                                                          InvocationModel c)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IReadOnlyList<string> TestAnnotation(RoleAnnotationMapping reference,
                                                              long previouscounter,
                                                              InvocationModel third)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long? DestroyAnnotation(RoleAnnotationMapping first,
                                                 string col,
                                                 long? helper)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool InsertAnnotation(RoleAnnotationMapping ident,
                                               string attr,
                                               long? util)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static CaseFileDbModel ToModel(object rawRow)
        {
            return null;
        }
    }
}
