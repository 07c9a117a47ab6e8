// Stand-in for SQL Server's EF6 provider: turns the command trees that Howdy's jobs produce
// (queries with filter, project, sort, limit and aggregates; insert, update, delete) into SQLite SQL
// and hands every command to Mono's ADO.NET provider Mono.Data.Sqlite. Values always go as parameters.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;

namespace Howdy.Stubs
{
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        static readonly Dictionary<DbExpressionKind, string> Operators = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, "=" }, { DbExpressionKind.NotEquals, "<>" }, { DbExpressionKind.LessThan, "<" },
            { DbExpressionKind.LessThanOrEquals, "<=" }, { DbExpressionKind.GreaterThan, ">" },
            { DbExpressionKind.GreaterThanOrEquals, ">=" }, { DbExpressionKind.And, "AND" }, { DbExpressionKind.Or, "OR" }
        };

        /// <summary>
        /// This stub always returns a fixed token. SQL Server's SqlProviderServices instead derives
        /// its token from the version of the connected server.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "sqlite";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new SqliteProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommand command = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateCommand();
            foreach (var parameter in commandTree.Parameters)
            {
                AddParameter(command, parameter.Key, null);
            }
            command.CommandText = Statement(command, commandTree);
            return CreateCommandDefinition(command);
        }

        static string AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
            return "@" + name;
        }

        static string Statement(DbCommand command, DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
            {
                return Query(command, query.Query, true);
            }
            var modification = (DbModificationCommandTree)tree;
            string table = Source(command, modification.Target.Expression);
            string target = table + " AS [" + modification.Target.VariableName + "]";
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
            {
                var sets = insert.SetClauses.Cast<DbSetClause>().ToList();
                string sql = "INSERT INTO " + table + " (" + string.Join(", ", sets.Select(Column))
                    + ") VALUES (" + string.Join(", ", sets.Select(s => Scalar(command, s.Value))) + ")";
                return insert.Returning == null ? sql
                    : sql + "; " + Select(command, insert.Returning, target + " WHERE [" + modification.Target.VariableName + "].rowid = last_insert_rowid()", true);
            }
            var update = tree as DbUpdateCommandTree;
            if (update != null)
            {
                return "UPDATE " + target + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(s =>
                    Column(s) + " = " + Scalar(command, s.Value))) + " WHERE " + Scalar(command, update.Predicate);
            }
            return "DELETE FROM " + target + " WHERE " + Scalar(command, ((DbDeleteCommandTree)tree).Predicate);
        }

        static string Column(DbSetClause clause)
        {
            return "[" + ((DbPropertyExpression)clause.Property).Property.Name + "]";
        }

        // A SELECT for a relational expression; the outermost one names each column's type for the reader.
        static string Query(DbCommand command, DbExpression expression, bool outermost = false)
        {
            switch (expression)
            {
                case DbProjectExpression project:
                    return Select(command, project.Projection, From(command, project.Input), outermost);
                case DbFilterExpression filter:
                    return "SELECT * FROM " + From(command, filter.Input) + " WHERE " + Scalar(command, filter.Predicate);
                case DbSortExpression sort:
                    return "SELECT * FROM " + From(command, sort.Input) + " ORDER BY "
                        + string.Join(", ", sort.SortOrder.Select(k => Scalar(command, k.Expression) + (k.Ascending ? "" : " DESC")));
                case DbLimitExpression limit:
                    return "SELECT * FROM " + Source(command, limit.Argument) + " LIMIT " + Scalar(command, limit.Limit);
                case DbGroupByExpression group:
                    var names = Columns(group.ResultType).Select(p => p.Name).ToList();
                    // Aggregates read the input through the group variable, which stands for the same rows here.
                    var values = group.Keys.Select(k => Scalar(command, k)).Concat(group.Aggregates.Cast<DbFunctionAggregate>()
                        .Select(a => a.Function.Name.ToUpperInvariant() + "(" + Scalar(command, a.Arguments[0])
                            .Replace("[" + group.Input.GroupVariableName + "]", "[" + group.Input.VariableName + "]") + ")")).ToList();
                    return "SELECT " + string.Join(", ", values.Select((v, i) => v + " AS [" + names[i] + "]")) + " FROM "
                        + Source(command, group.Input.Expression) + " AS [" + group.Input.VariableName + "]"
                        + (group.Keys.Count == 0 ? "" : " GROUP BY " + string.Join(", ", values.Take(group.Keys.Count)));
                default:
                    return "SELECT * FROM " + Source(command, expression);
            }
        }

        static IEnumerable<EdmProperty> Columns(TypeUsage collection)
        {
            return ((RowType)((CollectionType)collection.EdmType).TypeUsage.EdmType).Properties;
        }

        // The outermost SELECT reads each column through unary plus and declares its type with Mono.Data.Sqlite's
        // TYPES statement, so that the reader hands back the CLR type that EF expects (INTEGER keys come back as Int32).
        static string Select(DbCommand command, DbExpression projection, string from, bool outermost)
        {
            var row = (DbNewInstanceExpression)projection;
            var properties = ((RowType)row.ResultType.EdmType).Properties;
            string columns = string.Join(", ", row.Arguments.Select((a, i) => (outermost ? "+" : "") + Scalar(command, a) + " AS [" + properties[i].Name + "]"));
            return (outermost ? "TYPES " + string.Join(", ", properties.Select(p => p.TypeUsage.EdmType.Name)) + "; " : "")
                + "SELECT " + columns + " FROM " + from;
        }

        static string From(DbCommand command, DbExpressionBinding binding)
        {
            return Source(command, binding.Expression) + " AS [" + binding.VariableName + "]";
        }

        static string Source(DbCommand command, DbExpression expression)
        {
            var scan = expression as DbScanExpression;
            return scan != null ? "[" + scan.Target.Name + "]" : "(" + Query(command, expression) + ")";
        }

        static string Scalar(DbCommand command, DbExpression expression)
        {
            switch (expression)
            {
                case DbPropertyExpression property:
                    return Scalar(command, property.Instance) + ".[" + property.Property.Name + "]";
                case DbVariableReferenceExpression variable:
                    return "[" + variable.VariableName + "]";
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbConstantExpression constant:
                    return AddParameter(command, "c" + command.Parameters.Count, constant.Value);
                case DbNullExpression _:
                    return "NULL";
                case DbCastExpression cast:
                    return Scalar(command, cast.Argument);
                case DbIsNullExpression isNull:
                    return "(" + Scalar(command, isNull.Argument) + " IS NULL)";
                case DbNotExpression not:
                    return "(NOT " + Scalar(command, not.Argument) + ")";
                case DbBinaryExpression binary:
                    return "(" + Scalar(command, binary.Left) + " " + Operators[binary.ExpressionKind] + " " + Scalar(command, binary.Right) + ")";
                default:
                    // Any expression kind not matched above is refused here. The SQL Server
                    // provider translates many more kinds, such as function calls, joins and LIKE.
                    throw new System.NotSupportedException(expression.ExpressionKind.ToString());
            }
        }
    }

    // The store types that Howdy's SSDL uses.
    public class SqliteProviderManifest : DbXmlEnabledProviderManifest
    {
        /// <summary>
        /// This manifest declares only three store types, each with fixed facets. SQL Server's
        /// manifest declares many more.
        /// </summary>
        public SqliteProviderManifest()
            : base(XmlReader.Create(new StringReader(
                "<ProviderManifest Namespace='Sqlite' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>"
                + "<Type Name='int' PrimitiveTypeKind='Int32'/><Type Name='nvarchar' PrimitiveTypeKind='String'><FacetDescriptions>"
                + "<MaxLength DefaultValue='2147483647' Constant='true'/><Unicode DefaultValue='true' Constant='true'/>"
                + "<FixedLength DefaultValue='false' Constant='true'/></FacetDescriptions></Type><Type Name='datetime' PrimitiveTypeKind='DateTime'>"
                + "<FacetDescriptions><Precision DefaultValue='7' Constant='true'/></FacetDescriptions></Type></Types></ProviderManifest>")))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(((PrimitiveType)storeType.EdmType).GetEdmPrimitiveType());
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            // Takes the first store type of the same primitive kind and ignores the EDM type's
            // facets. SQL Server's manifest, by contrast, uses facets such as MaxLength to choose
            // the store type.
            return TypeUsage.CreateDefaultTypeUsage(GetStoreTypes().First(t => t.PrimitiveTypeKind == kind));
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Returns null for every information type. SQL Server's manifest returns its store
            // schema definition and mapping XML here.
            return null;
        }
    }
}
