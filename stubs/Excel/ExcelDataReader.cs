// Stand-in for ExcelDataReader 2 (namespace Excel, not served): the reader, passing the
// IDataReader calls to an ExcelDataReader 3.6.0 reader and building AsDataSet's tables itself.
using System;
using System.Data;

namespace Excel
{
    internal sealed class ExcelDataReader : IExcelDataReader
    {
        private readonly global::ExcelDataReader.IExcelDataReader reader;

        internal ExcelDataReader(global::ExcelDataReader.IExcelDataReader reader)
        {
            this.reader = reader;
        }

        public bool IsFirstRowAsColumnNames { get; set; }

        public string Name { get { return reader.Name; } }

        public DataSet AsDataSet()
        {
            DataSet dataSet = new DataSet();
            reader.Reset();
            do
            {
                DataTable table = new DataTable(reader.Name);
                bool first = true;
                while (reader.Read())
                {
                    if (first && IsFirstRowAsColumnNames)
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object head = reader.GetValue(i);
                            string name = head == null ? "Column" + (i + 1) : Convert.ToString(head);
                            string unique = name;
                            for (int k = 1; table.Columns.Contains(unique); k++) unique = name + "_" + k;
                            table.Columns.Add(unique, typeof(object));
                        }
                        first = false;
                        continue;
                    }
                    first = false;
                    while (table.Columns.Count < reader.FieldCount) table.Columns.Add(null, typeof(object));
                    DataRow row = table.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++) row[i] = reader.GetValue(i) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                dataSet.Tables.Add(table);
            }
            while (reader.NextResult());
            return dataSet;
        }

        // IDataReader, passed on.

        public object this[int i] { get { return reader[i]; } }
        public object this[string name] { get { return reader[name]; } }
        public int Depth { get { return reader.Depth; } }
        public bool IsClosed { get { return reader.IsClosed; } }
        public int RecordsAffected { get { return reader.RecordsAffected; } }
        public int FieldCount { get { return reader.FieldCount; } }
        public void Close() { reader.Close(); }
        public void Dispose() { reader.Dispose(); }
        public DataTable GetSchemaTable() { return reader.GetSchemaTable(); }
        public bool NextResult() { return reader.NextResult(); }
        public bool Read() { return reader.Read(); }
        public bool GetBoolean(int i) { return reader.GetBoolean(i); }
        public byte GetByte(int i) { return reader.GetByte(i); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        public char GetChar(int i) { return reader.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        public IDataReader GetData(int i) { return reader.GetData(i); }
        public string GetDataTypeName(int i) { return reader.GetDataTypeName(i); }
        public DateTime GetDateTime(int i) { return reader.GetDateTime(i); }
        public decimal GetDecimal(int i) { return reader.GetDecimal(i); }
        public double GetDouble(int i) { return reader.GetDouble(i); }
        public Type GetFieldType(int i) { return reader.GetFieldType(i); }
        public float GetFloat(int i) { return reader.GetFloat(i); }
        public Guid GetGuid(int i) { return reader.GetGuid(i); }
        public short GetInt16(int i) { return reader.GetInt16(i); }
        public int GetInt32(int i) { return reader.GetInt32(i); }
        public long GetInt64(int i) { return reader.GetInt64(i); }
        public string GetName(int i) { return reader.GetName(i); }
        public int GetOrdinal(string name) { return reader.GetOrdinal(name); }
        public string GetString(int i) { return reader.GetString(i); }
        public object GetValue(int i) { return reader.GetValue(i); }
        public int GetValues(object[] values) { return reader.GetValues(values); }
        public bool IsDBNull(int i) { return reader.IsDBNull(i); }
    }
}
