// Stand-in for the ProjectWise client library ODOTPWWrappers (see ODOTPWWrappers.cs): the managed workspace
// (configuration blocks, kept with the datasource they were made in, their variables and values, associated objects)
// and the two SQL forms sent about the variable values, all kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace ODOTPWWrappers
{
    public static partial class PWWrappers
    {
        private class ConfBlock
        {
            public IntPtr Datasource;
            public int Id;
            public string Name;
            public int Level;
        }

        /// <summary>
        /// A variable of a configuration block with its value; ValueId is the value's LINKEDID in workspace_mgt_varvalues.
        /// </summary>
        private class ConfBlockVar
        {
            public int BlockId;
            public int ValueId;
            public string Name;
            public int ValueInt;
            public string ValueText;
        }

        private class AssocObject
        {
            public int Id;
            public int Type;
            public int ProjectId;
            public List<int> BlockIds = new List<int>();
        }

        /// <summary>
        /// Blocks, variables and associated objects live only in these lists for the life of the
        /// process, whereas ProjectWise keeps the managed workspace in the datasource's database.
        /// </summary>
        private static readonly List<ConfBlock> confBlocks = new List<ConfBlock>();
        private static readonly List<ConfBlockVar> confBlockVars = new List<ConfBlockVar>();
        private static readonly List<AssocObject> assocObjects = new List<AssocObject>();
        private static List<string> sqlResult = new List<string>();

        private static readonly Regex sqlSelectValue = new Regex(@"^\s*select\s+(o_valueInt|o_valueText)\s+from\s+workspace_mgt_varvalues\s+where\s+LINKEDID\s*=\s*(\d+)\s*;?\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex sqlUpdateValue = new Regex(@"^\s*update\s+workspace_mgt_varvalues\s+set\s+(?:o_valueInt\s*=\s*(-?\d+)|o_valueText\s*=\s*'((?:[^']|'')*)')\s+where\s+LINKEDID\s*=\s*(\d+)\s*;?\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// The configuration blocks of the active datasource.
        /// </summary>
        private static IEnumerable<ConfBlock> ActiveConfBlocks
        {
            get { return confBlocks.Where(b => b.Datasource == activeDatasource); }
        }

        private static ConfBlock FindConfBlock(int blockId)
        {
            ConfBlock block = ActiveConfBlocks.FirstOrDefault(b => b.Id == blockId);
            if (block == null)
            {
                Fail("Configuration block not found", "No configuration block with id " + blockId);
            }
            return block;
        }

        private static AssocObject FindAssocObject(int assocObjectId)
        {
            AssocObject assocObject = assocObjects.Find(o => o.Id == assocObjectId);
            if (assocObject == null)
            {
                Fail("Associated object not found", "No associated object with id " + assocObjectId);
            }
            return assocObject;
        }

        public static IntPtr workspace_selectConfBlocksByLevel(PWConstants.eWorkspaceLevelType_t level)
        {
            return NewBuffer(ActiveConfBlocks.Where(b => b.Level == (int)level).ToList());
        }

        public static IntPtr workspace_selectConfBlockVars(int blockId)
        {
            return FindConfBlock(blockId) == null ? IntPtr.Zero : NewBuffer(confBlockVars.Where(v => v.BlockId == blockId).ToList());
        }

        public static IntPtr workspace_selectConfBlocksByAssocObject(int assocObjectId)
        {
            AssocObject assocObject = FindAssocObject(assocObjectId);
            return assocObject == null ? IntPtr.Zero : NewBuffer(ActiveConfBlocks.Where(b => assocObject.BlockIds.Contains(b.Id)).ToList());
        }

        /// <summary>
        /// The associated objects of this type for the project.
        /// </summary>
        public static IntPtr workspace_selectDmsAssocObjectByID(PWConstants.eWorkspaceAssocObjectType_t type, ref Guid guid, int projectId)
        {
            return NewBuffer(assocObjects.Where(o => o.Type == (int)type && o.ProjectId == projectId).ToList());
        }

        public static int workspace_getItemCountInDataBuffer(IntPtr buffer)
        {
            System.Collections.IList rows;
            if (!buffers.TryGetValue(buffer, out rows))
            {
                Fail("Invalid data buffer", "No data buffer " + buffer);
                return -1;
            }
            return rows.Count;
        }

        public static string workspace_getDataBufferStringProperty(IntPtr buffer, PWConstants.CONFBLOCK_FIELD_t field, int index)
        {
            ConfBlock block = BufferRow<ConfBlock>(buffer, index);
            if (block != null && field == PWConstants.CONFBLOCK_FIELD_t.ocfld_name)
            {
                return block.Name;
            }
            if (block != null)
            {
                Fail("Invalid property", field + " is not a text field");
            }
            return "";
        }

        public static string workspace_getDataBufferStringProperty(IntPtr buffer, PWConstants.CONFBLOCK_VAR_FIELD_t field, int index)
        {
            ConfBlockVar variable = BufferRow<ConfBlockVar>(buffer, index);
            if (variable != null && field == PWConstants.CONFBLOCK_VAR_FIELD_t.ocfld_confblockvar_varname)
            {
                return variable.Name;
            }
            if (variable != null)
            {
                Fail("Invalid property", field + " is not a text field");
            }
            return "";
        }

        public static int workspace_getDataBufferNumericProperty(IntPtr buffer, PWConstants.CONFBLOCK_FIELD_t field, int index)
        {
            ConfBlock block = BufferRow<ConfBlock>(buffer, index);
            if (block != null && field == PWConstants.CONFBLOCK_FIELD_t.ocfld_internalid)
            {
                return block.Id;
            }
            if (block != null && field == PWConstants.CONFBLOCK_FIELD_t.ocfld_level)
            {
                return block.Level;
            }
            if (block != null)
            {
                Fail("Invalid property", field + " is not a numeric field");
            }
            return 0;
        }

        public static int workspace_getDataBufferNumericProperty(IntPtr buffer, PWConstants.CONFBLOCK_VAR_FIELD_t field, int index)
        {
            ConfBlockVar variable = BufferRow<ConfBlockVar>(buffer, index);
            if (variable != null && field == PWConstants.CONFBLOCK_VAR_FIELD_t.ocfld_confblockvar_varvalueid)
            {
                return variable.ValueId;
            }
            if (variable != null)
            {
                Fail("Invalid property", field + " is not a numeric field");
            }
            return 0;
        }

        public static int workspace_getDataBufferNumericProperty(IntPtr buffer, PWConstants.WORKSPACE_DMSASSOCIATEDOBJS_FIELD_t field, int index)
        {
            AssocObject assocObject = BufferRow<AssocObject>(buffer, index);
            return assocObject == null ? 0 : assocObject.Id;
        }

        public static bool workspace_createConfBlock(string name, string description, uint flags, PWConstants.eWorkspaceLevelType_t level, ref int blockId)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return Fail("Invalid name", "A configuration block needs a name");
            }
            if (ActiveConfBlocks.Any(b => b.Level == (int)level && string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                return Fail("Configuration block already exists", "A " + level + " configuration block named " + name + " already exists");
            }
            ConfBlock block = new ConfBlock { Datasource = activeDatasource, Id = NextId(), Name = name, Level = (int)level };
            confBlocks.Add(block);
            blockId = block.Id;
            return true;
        }

        /// <summary>
        /// Renames a configuration block (the name is kept when null or empty).
        /// </summary>
        public static bool workspace_modifyConfBlock(int blockId, string name, string description, uint flags)
        {
            ConfBlock block = FindConfBlock(blockId);
            if (block == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                return true;
            }
            if (ActiveConfBlocks.Any(b => b != block && b.Level == block.Level && string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                return Fail("Configuration block already exists", "Another configuration block at that level is named " + name);
            }
            block.Name = name;
            return true;
        }

        /// <summary>
        /// Writes a WorkspaceValueInfo into the memory at valueInfo (made larger when needed, which is why it is ref)
        /// with the text of the value right after valText; size is set to the bytes used.
        /// </summary>
        public static bool workspace_createVarStringValue(ref IntPtr valueInfo, ref uint size, string value, PWConstants.eWorkspaceOperation_t operation, PWConstants.eWorkspaceValue_t valueType)
        {
            value = value ?? "";
            int textOffset = (int)Marshal.OffsetOf<PWConstants.WorkspaceValueInfo>("valText");
            int needed = Math.Max(Marshal.SizeOf<PWConstants.WorkspaceValueInfo>(), textOffset + (value.Length + 1) * 2);
            int number;
            int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
            valueInfo = valueInfo == IntPtr.Zero ? Marshal.AllocHGlobal(needed) : Marshal.ReAllocHGlobal(valueInfo, (IntPtr)needed);
            PWConstants.WorkspaceValueInfo info = new PWConstants.WorkspaceValueInfo { valInt = number };
            Marshal.StructureToPtr(info, valueInfo, false);
            char[] text = (value + "\0").ToCharArray();
            Marshal.Copy(text, 0, valueInfo + textOffset, text.Length);
            size = (uint)needed;
            return true;
        }

        /// <summary>
        /// Adds a variable with the value made by workspace_createVarStringValue to a block; valueId is set to its value's id.
        /// </summary>
        public static bool workspace_createConfBlockVar(int blockId, uint varType, string name, string description, IntPtr valueInfo, uint size, int option, ref int valueId)
        {
            if (FindConfBlock(blockId) == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                return Fail("Invalid name", "A variable needs a name");
            }
            if (confBlockVars.Any(v => v.BlockId == blockId && string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                return Fail("Variable already exists", name + " is already in configuration block " + blockId);
            }
            int textOffset = (int)Marshal.OffsetOf<PWConstants.WorkspaceValueInfo>("valText");
            if (valueInfo == IntPtr.Zero || size < Marshal.SizeOf<PWConstants.WorkspaceValueInfo>())
            {
                return Fail("Invalid value", "No variable value given for " + name);
            }
            PWConstants.WorkspaceValueInfo info = Marshal.PtrToStructure<PWConstants.WorkspaceValueInfo>(valueInfo);
            string text = Marshal.PtrToStringUni(valueInfo + textOffset, ((int)size - textOffset) / 2);
            if (text.IndexOf('\0') >= 0)
            {
                text = text.Substring(0, text.IndexOf('\0'));
            }
            ConfBlockVar variable = new ConfBlockVar { BlockId = blockId, ValueId = NextId(), Name = name, ValueInt = info.valInt, ValueText = text };
            confBlockVars.Add(variable);
            valueId = variable.ValueId;
            return true;
        }

        /// <summary>
        /// Deletes the variable whose value has this id.
        /// </summary>
        public static bool workspace_deleteConfBlockVars(int valueId)
        {
            return confBlockVars.RemoveAll(v => v.ValueId == valueId) > 0 || Fail("Variable not found", "No variable value with id " + valueId);
        }

        public static bool workspace_createDmsAssocObject(PWConstants.eWorkspaceAssocObjectType_t type, ref Guid guid, int projectId, uint flags, ref int assocObjectId)
        {
            if (ProjectFolder(projectId) == null)
            {
                return false;
            }
            if (assocObjects.Any(o => o.Type == (int)type && o.ProjectId == projectId))
            {
                return Fail("Associated object already exists", "Folder " + projectId + " already has a " + type + " associated object");
            }
            AssocObject assocObject = new AssocObject { Id = NextId(), Type = (int)type, ProjectId = projectId };
            assocObjects.Add(assocObject);
            assocObjectId = assocObject.Id;
            return true;
        }

        public static bool workspace_linkDmsAssocObjToConfBlock(int assocObjectId, int blockId, int option)
        {
            AssocObject assocObject = FindAssocObject(assocObjectId);
            if (assocObject == null || FindConfBlock(blockId) == null)
            {
                return false;
            }
            if (assocObject.BlockIds.Contains(blockId))
            {
                return Fail("Already linked", "Configuration block " + blockId + " is already linked to associated object " + assocObjectId);
            }
            assocObject.BlockIds.Add(blockId);
            return true;
        }

        public static bool workspace_unlinkDmsAssocObjFromConfBlock(int assocObjectId, int blockId)
        {
            AssocObject assocObject = FindAssocObject(assocObjectId);
            if (assocObject == null)
            {
                return false;
            }
            return assocObject.BlockIds.Remove(blockId) || Fail("Not linked", "Configuration block " + blockId + " is not linked to associated object " + assocObjectId);
        }

        /// <summary>
        /// Answers "select o_valueInt|o_valueText from workspace_mgt_varvalues where LINKEDID = n"; the row count, or -1.
        /// </summary>
        public static int aaApi_SqlSelect(string sql, IntPtr columns, ref int limit)
        {
            // This stub answers only a select of o_valueInt or o_valueText from
            // workspace_mgt_varvalues by LINKEDID, read from the in-memory variables, and leaves
            // columns and limit unused; ProjectWise's aaApi_SqlSelect instead runs the select
            // against the datasource's database.
            sqlResult = new List<string>();
            Match match = sqlSelectValue.Match(sql ?? "");
            int valueId;
            if (!match.Success || !int.TryParse(match.Groups[2].Value, out valueId))
            {
                Fail("Unsupported SQL statement", "Only \"select o_valueInt|o_valueText from workspace_mgt_varvalues where LINKEDID = n\" is answered: " + sql);
                return -1;
            }
            bool isInt = string.Equals(match.Groups[1].Value, "o_valueInt", StringComparison.OrdinalIgnoreCase);
            foreach (ConfBlockVar variable in confBlockVars.Where(v => v.ValueId == valueId))
            {
                sqlResult.Add(isInt ? variable.ValueInt.ToString(CultureInfo.InvariantCulture) : variable.ValueText);
            }
            return sqlResult.Count;
        }

        public static string aaApi_SqlSelectGetData(int row, int column)
        {
            if (row < 0 || row >= sqlResult.Count || column != 0)
            {
                Fail("No such SQL result", "Row " + row + ", column " + column + " asked; the last select gave " + sqlResult.Count + " rows of 1 column");
                return "";
            }
            return sqlResult[row];
        }

        /// <summary>
        /// Runs "UPDATE workspace_mgt_varvalues SET o_valueInt = n | o_valueText = '...' WHERE LINKEDID = n".
        /// </summary>
        public static bool aaApi_ExecuteSqlStatement(string sql)
        {
            // Only an update of one variable value by LINKEDID is carried out here, and only in
            // memory; ProjectWise's aaApi_ExecuteSqlStatement instead runs the statement against
            // the datasource's database.
            Match match = sqlUpdateValue.Match(sql ?? "");
            int valueId;
            int number = 0;
            if (!match.Success || !int.TryParse(match.Groups[3].Value, out valueId) || (match.Groups[1].Success && !int.TryParse(match.Groups[1].Value, out number)))
            {
                return Fail("Unsupported SQL statement", "Only \"UPDATE workspace_mgt_varvalues SET o_valueInt = n | o_valueText = '...' WHERE LINKEDID = n\" is run: " + sql);
            }
            List<ConfBlockVar> variables = confBlockVars.Where(v => v.ValueId == valueId).ToList();
            if (variables.Count == 0)
            {
                return Fail("No rows updated", "No variable value with LINKEDID " + valueId);
            }
            foreach (ConfBlockVar variable in variables)
            {
                if (match.Groups[1].Success)
                {
                    variable.ValueInt = number;
                }
                else
                {
                    variable.ValueText = match.Groups[2].Value.Replace("''", "'");
                }
            }
            return true;
        }
    }
}
