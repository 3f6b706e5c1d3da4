/*
 * Write-only JSON converter for DeclarationClass: it emits an object holding the inspection number
 * as a string and the declaration version as a number, while reading throws NotSupportedException.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using InputClasses;

namespace Declaration2025.Utilities;

public class DeclaretionConverter : JsonConverter<DeclarationClass>
{
    public override DeclarationClass Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }

    public override void Write(Utf8JsonWriter writer, DeclarationClass value, JsonSerializerOptions options)
    {
        // Opens the object for this value; it is closed after the fields are written.
        writer.WriteStartObject();
        writer.WriteString("InspectionNumber", value.InspectionNumber.ToString());
        // The int cast makes the version a JSON number.
        writer.WriteNumber("NumberDeclVersion", (int)value.NumberDeclVersion);
        writer.WriteEndObject();
    }
}
