// Stand-in for EntityFramework6.Npgsql (no registry here serves an EF6 provider for PostgreSQL).
// Turns EF6 command trees into PostgreSQL. Every relational node becomes a SELECT over its input,
// aliased by the input's variable name; a row nested in a row (a join's inputs) is flattened into
// columns named "outer.inner". Constants of insert, update and delete trees are sent as parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;

namespace Npgsql
{
    internal class NpgsqlSqlGenerator
    {
        /// <summary>
        /// Only these seven kinds have a store name, and StoreTypeName gives null for any other
        /// kind (Guid, Double, Byte, binary and so on), whereas the real provider maps those to
        /// PostgreSQL types such as uuid, float8 and bytea.
        /// </summary>
        private static readonly Dictionary<PrimitiveTypeKind, string> storeTypes = new Dictionary<PrimitiveTypeKind, string>
        {
            { PrimitiveTypeKind.Int16, "int2" }, { PrimitiveTypeKind.Int32, "int4" }, { PrimitiveTypeKind.Int64, "int8" },
            { PrimitiveTypeKind.Boolean, "bool" }, { PrimitiveTypeKind.Decimal, "numeric" },
            { PrimitiveTypeKind.String, "text" }, { PrimitiveTypeKind.DateTime, "timestamp" }
        };

        private static readonly Dictionary<PrimitiveTypeKind, DbType> dbTypes = new Dictionary<PrimitiveTypeKind, DbType>
        {
            { PrimitiveTypeKind.Int16, DbType.Int16 }, { PrimitiveTypeKind.Int32, DbType.Int32 }, { PrimitiveTypeKind.Int64, DbType.Int64 },
            { PrimitiveTypeKind.Boolean, DbType.Boolean }, { PrimitiveTypeKind.Decimal, DbType.Decimal },
            { PrimitiveTypeKind.String, DbType.String }, { PrimitiveTypeKind.DateTime, DbType.DateTime }
        };

        private static readonly Dictionary<DbExpressionKind, string> operators = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, "=" }, { DbExpressionKind.NotEquals, "<>" },
            { DbExpressionKind.LessThan, "<" }, { DbExpressionKind.LessThanOrEquals, "<=" },
            { DbExpressionKind.GreaterThan, ">" }, { DbExpressionKind.GreaterThanOrEquals, ">=" },
            { DbExpressionKind.And, "AND" }, { DbExpressionKind.Or, "OR" },
            { DbExpressionKind.Plus, "+" }, { DbExpressionKind.Minus, "-" }, { DbExpressionKind.Multiply, "*" },
            { DbExpressionKind.Divide, "/" }, { DbExpressionKind.Modulo, "%" }
        };

        /// <summary>Group variables of GROUP BY inputs, read as the input's variable.</summary>
        private readonly Dictionary<string, string> groupVariables = new Dictionary<string, string>();

        private bool parameterizeConstants;

        public readonly List<NpgsqlParameter> Parameters = new List<NpgsqlParameter>();

        public static string StoreTypeName(PrimitiveTypeKind kind)
        {
            string name;
            return storeTypes.TryGetValue(kind, out name) ? name : null;
        }

        public static DbType DbTypeOf(TypeUsage type)
        {
            DbType dbType;
            if (!dbTypes.TryGetValue(Kind(type), out dbType))
            {
                throw new NotSupportedException("No parameter type for " + type);
            }
            return dbType;
        }

        public string Generate(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
            {
                return Relational(query.Query);
            }
            parameterizeConstants = true;
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
            {
                var sets = insert.SetClauses.Cast<DbSetClause>().ToList();
                return "INSERT INTO " + Table(insert.Target) + " AS " + Quote(insert.Target.VariableName)
                    + (sets.Count == 0 ? " DEFAULT VALUES" : " (" + string.Join(", ", sets.Select(s => Quote(((DbPropertyExpression)s.Property).Property.Name)))
                    + ") VALUES (" + string.Join(", ", sets.Select(s => Scalar(s.Value))) + ")")
                    + Returning(insert.Returning);
            }
            var update = tree as DbUpdateCommandTree;
            if (update != null)
            {
                return "UPDATE " + Table(update.Target) + " AS " + Quote(update.Target.VariableName) + " SET "
                    + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(s => Quote(((DbPropertyExpression)s.Property).Property.Name) + " = " + Scalar(s.Value)))
                    + " WHERE " + Scalar(update.Predicate) + Returning(update.Returning);
            }
            var delete = (DbDeleteCommandTree)tree;
            return "DELETE FROM " + Table(delete.Target) + " AS " + Quote(delete.Target.VariableName) + " WHERE " + Scalar(delete.Predicate);
        }

        private string Returning(DbExpression returning)
        {
            if (returning == null)
            {
                return "";
            }
            var columns = new List<string>();
            Flatten(returning, "", columns);
            return " RETURNING " + string.Join(", ", columns);
        }

        private static string Table(DbExpressionBinding target)
        {
            return Table(((DbScanExpression)target.Expression).Target);
        }

        private static string Table(EntitySetBase set)
        {
            string table = Quote(set.Table ?? set.Name);
            return string.IsNullOrEmpty(set.Schema) ? table : Quote(set.Schema) + "." + table;
        }

        /// <summary>A SELECT whose columns are the flattened properties of the expression's element type.</summary>
        private string Relational(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    return "SELECT * FROM " + Table(((DbScanExpression)e).Target);
                case DbExpressionKind.Filter:
                    {
                        var filter = (DbFilterExpression)e;
                        return "SELECT * FROM " + From(filter.Input) + " WHERE " + Scalar(filter.Predicate);
                    }
                case DbExpressionKind.Project:
                    {
                        var project = (DbProjectExpression)e;
                        var columns = new List<string>();
                        Flatten(project.Projection, "", columns);
                        return "SELECT " + string.Join(", ", columns) + " FROM " + From(project.Input);
                    }
                case DbExpressionKind.Sort:
                    {
                        var sort = (DbSortExpression)e;
                        return "SELECT * FROM " + From(sort.Input) + OrderBy(sort.SortOrder);
                    }
                case DbExpressionKind.Skip:
                    {
                        var skip = (DbSkipExpression)e;
                        return "SELECT * FROM " + From(skip.Input) + OrderBy(skip.SortOrder) + " OFFSET " + Scalar(skip.Count);
                    }
                case DbExpressionKind.Limit:
                    {
                        var limit = (DbLimitExpression)e;
                        string argument = Relational(limit.Argument);
                        if (limit.Argument.ExpressionKind != DbExpressionKind.Sort && limit.Argument.ExpressionKind != DbExpressionKind.Skip)
                        {
                            argument = "SELECT * FROM (" + argument + ") AS " + Quote("Limit");
                        }
                        return argument + " LIMIT " + Scalar(limit.Limit);
                    }
                case DbExpressionKind.InnerJoin:
                    {
                        var join = (DbJoinExpression)e;
                        return "SELECT " + InputColumns(join.Left, join.Right) + " FROM " + From(join.Left) + " INNER JOIN " + From(join.Right) + " ON " + Scalar(join.JoinCondition);
                    }
                case DbExpressionKind.GroupBy:
                    {
                        var groupBy = (DbGroupByExpression)e;
                        groupVariables[groupBy.Input.GroupVariableName] = groupBy.Input.VariableName;
                        var names = Properties(Element(e.ResultType)).Select(p => p.Name).ToList();
                        var keys = groupBy.Keys.Select(Scalar).ToList();
                        var columns = keys.Select((k, i) => k + " AS " + Quote(names[i]))
                            .Concat(groupBy.Aggregates.Select((a, i) => Aggregate((DbFunctionAggregate)a) + " AS " + Quote(names[keys.Count + i])));
                        return "SELECT " + string.Join(", ", columns) + " FROM (" + Relational(groupBy.Input.Expression) + ") AS " + Quote(groupBy.Input.VariableName)
                            + (keys.Count == 0 ? "" : " GROUP BY " + string.Join(", ", keys));
                    }
                case DbExpressionKind.NewInstance:
                    {
                        //a collection made in the query, such as the one row that a filter on an empty list reads
                        var rows = ((DbNewInstanceExpression)e).Arguments.Select(a => "SELECT " + Scalar(a) + " AS " + Quote("X")).ToList();
                        return rows.Count == 0 ? "SELECT 1 AS " + Quote("X") + " WHERE FALSE" : string.Join(" UNION ALL ", rows);
                    }
                default:
                    // Outer and cross joins, Distinct, UnionAll, Except, Intersect and the other
                    // relational kinds not handled above throw in this stub, whereas the real
                    // generator translates them into PostgreSQL.
                    throw new NotSupportedException("Relational expression " + e.ExpressionKind + " is not supported");
            }
        }

        private string From(DbExpressionBinding input)
        {
            return "(" + Relational(input.Expression) + ") AS " + Quote(input.VariableName);
        }

        private string OrderBy(IList<DbSortClause> sortOrder)
        {
            return " ORDER BY " + string.Join(", ", sortOrder.Select(s => Scalar(s.Expression) + (s.Ascending ? " ASC" : " DESC")));
        }

        /// <summary>The columns of several inputs side by side, each named "variable.column".</summary>
        private static string InputColumns(params DbExpressionBinding[] inputs)
        {
            return string.Join(", ", inputs.SelectMany(b => Columns(b.VariableType).Select(c => Quote(b.VariableName) + "." + Quote(c) + " AS " + Quote(b.VariableName + "." + c))));
        }

        private string Aggregate(DbFunctionAggregate aggregate)
        {
            string name = aggregate.Function.Name == "BigCount" ? "COUNT" : aggregate.Function.Name.ToUpperInvariant();
            string arguments = (aggregate.Distinct ? "DISTINCT " : "") + string.Join(", ", aggregate.Arguments.Select(Scalar));
            return "CAST(" + name + "(" + arguments + ") AS " + StoreTypeName(Kind(aggregate.ResultType)) + ")";
        }

        /// <summary>Adds the columns of a projected value, named after their path from <paramref name="name"/>.</summary>
        private void Flatten(DbExpression e, string name, List<string> columns)
        {
            if (e.ResultType.EdmType is PrimitiveType)
            {
                columns.Add(Scalar(e) + " AS " + Quote(name));
                return;
            }
            var newInstance = e as DbNewInstanceExpression;
            if (newInstance != null)
            {
                var properties = Properties(e.ResultType);
                for (int i = 0; i < properties.Count; i++)
                {
                    Flatten(newInstance.Arguments[i], Path(name, properties[i].Name), columns);
                }
                return;
            }
            string path;
            string variable = Variable(e, out path);
            columns.AddRange(Columns(e.ResultType).Select(c => Quote(variable) + "." + Quote(Path(path, c)) + " AS " + Quote(Path(name, c))));
        }

        private string Scalar(DbExpression e)
        {
            string op;
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return Constant((DbConstantExpression)e);
                case DbExpressionKind.Null:
                    return "CAST(NULL AS " + StoreTypeName(Kind(e.ResultType)) + ")";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Property:
                    {
                        string path;
                        string variable = Variable(e, out path);
                        return Quote(variable) + "." + Quote(path);
                    }
                case DbExpressionKind.Not:
                    return "(NOT " + Scalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                    return "(" + Scalar(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.Plus:
                case DbExpressionKind.Minus:
                case DbExpressionKind.Multiply:
                case DbExpressionKind.Divide:
                case DbExpressionKind.Modulo:
                    {
                        var arguments = ((DbArithmeticExpression)e).Arguments;
                        return "(" + Scalar(arguments[0]) + " " + operators[e.ExpressionKind] + " " + Scalar(arguments[1]) + ")";
                    }
                case DbExpressionKind.Cast:
                    return "CAST(" + Scalar(((DbCastExpression)e).Argument) + " AS " + StoreTypeName(Kind(e.ResultType)) + ")";
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                case DbExpressionKind.IsEmpty:
                    return "(NOT EXISTS (" + Relational(((DbIsEmptyExpression)e).Argument) + "))";
                default:
                    if (operators.TryGetValue(e.ExpressionKind, out op))
                    {
                        var binary = (DbBinaryExpression)e;
                        return "(" + Scalar(binary.Left) + " " + op + " " + Scalar(binary.Right) + ")";
                    }
                    // Case, Like and the other scalar kinds not handled above throw in this stub,
                    // whereas the real generator writes them as CASE WHEN, LIKE and similar
                    // PostgreSQL forms.
                    throw new NotSupportedException("Expression " + e.ExpressionKind + " is not supported");
            }
        }

        private string Function(DbFunctionExpression e)
        {
            //string.Contains comes as Edm.IndexOf(search, text) > 0
            if (e.Function.Name == "IndexOf")
            {
                return "strpos(" + Scalar(e.Arguments[1]) + ", " + Scalar(e.Arguments[0]) + ")";
            }
            // IndexOf is the only canonical function translated, and ToUpper, Length, Trim, date
            // parts and every other function throw here, whereas the real generator maps them to
            // PostgreSQL functions.
            throw new NotSupportedException("Function " + e.Function.FullName + " is not supported");
        }

        private string Constant(DbConstantExpression e)
        {
            PrimitiveTypeKind kind = Kind(e.ResultType);
            if (parameterizeConstants)
            {
                var parameter = new NpgsqlParameter("p" + Parameters.Count, dbTypes[kind]) { Value = e.Value };
                Parameters.Add(parameter);
                return "@" + parameter.ParameterName;
            }
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean:
                    return (bool)e.Value ? "TRUE" : "FALSE";
                case PrimitiveTypeKind.String:
                    return "'" + ((string)e.Value).Replace("'", "''") + "'";
                case PrimitiveTypeKind.Int32:
                    return ((int)e.Value).ToString(CultureInfo.InvariantCulture);
                case PrimitiveTypeKind.DateTime:
                    return "TIMESTAMP '" + ((DateTime)e.Value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture) + "'";
                default:
                    return "CAST(" + Convert.ToString(e.Value, CultureInfo.InvariantCulture) + " AS " + StoreTypeName(kind) + ")";
            }
        }

        /// <summary>The variable that a property path starts from, and the column that the path names.</summary>
        private string Variable(DbExpression e, out string path)
        {
            path = "";
            var property = e as DbPropertyExpression;
            for (; property != null; e = property.Instance, property = e as DbPropertyExpression)
            {
                path = Path(property.Property.Name, path);
            }
            var reference = e as DbVariableReferenceExpression;
            if (reference == null)
            {
                throw new NotSupportedException("Expression " + e.ExpressionKind + " as an instance is not supported");
            }
            string variable;
            return groupVariables.TryGetValue(reference.VariableName, out variable) ? variable : reference.VariableName;
        }

        private static IEnumerable<string> Columns(TypeUsage type)
        {
            return Properties(type).SelectMany(p => p.TypeUsage.EdmType is PrimitiveType ? new[] { p.Name } : Columns(p.TypeUsage).Select(c => Path(p.Name, c)));
        }

        private static List<EdmProperty> Properties(TypeUsage type)
        {
            return ((StructuralType)type.EdmType).Members.OfType<EdmProperty>().ToList();
        }

        private static TypeUsage Element(TypeUsage collection)
        {
            return ((CollectionType)collection.EdmType).TypeUsage;
        }

        private static PrimitiveTypeKind Kind(TypeUsage type)
        {
            return ((PrimitiveType)type.EdmType).PrimitiveTypeKind;
        }

        private static string Path(string prefix, string name)
        {
            return prefix.Length == 0 ? name : name.Length == 0 ? prefix : prefix + "." + name;
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
