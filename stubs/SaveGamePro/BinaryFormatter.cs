// Working replacement of the save library's binary formatter: writes the public fields of a saved
// class by name, and reads them back into a new or an existing instance.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace BayatGames.SaveGamePro.Serialization.Formatters.Binary
{
    public class BinaryFormatter : ISaveGameFormatter
    {
        public void Serialize(Stream output, object value, SaveGameSettings settings)
        {
            BinaryWriter writer = new BinaryWriter(output);
            if (IsValue(value?.GetType()))
            {
                WriteValue(writer, value);
            }
            else
            {
                writer.Write(value != null);
                if (value != null)
                {
                    FieldInfo[] fields = value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
                    writer.Write(fields.Length);
                    foreach (FieldInfo field in fields)
                    {
                        writer.Write(field.Name);
                        WriteValue(writer, field.GetValue(value));
                    }
                }
            }
            writer.Flush();
        }

        public object Deserialize(Stream input, Type type, SaveGameSettings settings)
        {
            if (IsValue(type))
            {
                return ReadValue(new BinaryReader(input), type);
            }
            object value = Activator.CreateInstance(type);
            return ReadFields(new BinaryReader(input), value) ? value : null;
        }

        public void DeserializeInto(Stream input, object value, SaveGameSettings settings)
        {
            ReadFields(new BinaryReader(input), value);
        }

        public bool IsTypeSupported(Type type)
        {
            if (IsValue(type))
            {
                return true;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!IsValue(field.FieldType))
                {
                    return false;
                }
            }
            return type.IsClass && type.GetConstructor(Type.EmptyTypes) != null;
        }

        static bool ReadFields(BinaryReader reader, object value)
        {
            if (!reader.ReadBoolean())
            {
                return false;
            }
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                FieldInfo field = value.GetType().GetField(reader.ReadString(), BindingFlags.Instance | BindingFlags.Public);
                if (field == null)
                {
                    throw new InvalidDataException("The saved data has a field that " + value.GetType().Name + " lacks.");
                }
                field.SetValue(value, ReadValue(reader, field.FieldType));
            }
            return true;
        }

        /// <summary>
        /// Only bool, int, float, string, Vector3 and enums count as values here, and a saved class
        /// may hold only such public fields; the library's own formatter also saves collections and
        /// nested objects, which IsTypeSupported refuses here.
        /// </summary>
        static bool IsValue(Type type)
        {
            return type == typeof(bool) || type == typeof(int) || type == typeof(float) || type == typeof(string) || type == typeof(Vector3) || (type != null && type.IsEnum);
        }

        static void WriteValue(BinaryWriter writer, object value)
        {
            switch (value)
            {
                case bool b:
                    writer.Write(b);
                    break;
                case int i:
                    writer.Write(i);
                    break;
                case float f:
                    writer.Write(f);
                    break;
                case Vector3 v:
                    writer.Write(v.x);
                    writer.Write(v.y);
                    writer.Write(v.z);
                    break;
                case Enum e:
                    writer.Write(Convert.ToInt32(e));
                    break;
                default:
                    writer.Write(value != null);
                    if (value != null)
                    {
                        writer.Write((string)value);
                    }
                    break;
            }
        }

        static object ReadValue(BinaryReader reader, Type type)
        {
            if (type == typeof(bool))
            {
                return reader.ReadBoolean();
            }
            if (type == typeof(int))
            {
                return reader.ReadInt32();
            }
            if (type == typeof(float))
            {
                return reader.ReadSingle();
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, reader.ReadInt32());
            }
            if (type == typeof(string))
            {
                return reader.ReadBoolean() ? reader.ReadString() : null;
            }
            throw new NotSupportedException("The formatter cannot read a " + type.Name + ".");
        }
    }
}
