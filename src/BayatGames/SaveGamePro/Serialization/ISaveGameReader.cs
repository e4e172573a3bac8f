/*
 * Contract for reading saved data back: each read either returns a new object of a given type or
 * fills an existing one, for a whole value or for a property.
 */
using System;
using System.Collections.Generic;

namespace BayatGames.SaveGamePro.Serialization
{
    public interface ISaveGameReader
    {
        IEnumerable<string> Properties { get; }

        T Read<T>();

        object Read(Type type);

        void ReadInto<T>(T value);

        void ReadInto(object value);

        T ReadProperty<T>();

        object ReadProperty(Type type);

        void ReadIntoProperty<T>(T value);

        void ReadIntoProperty(object value);

        void ReadSavableMembers(object obj, Type type);
    }
}
