using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Xml;

namespace UnityEtx
{
	public class XCEEvent 
	{
		public uint 					Id;
		public string 					Name;
		public EtxPopulationSample 		PopulationSampleRate;
		public EtxEventLatency 			Latency;
		public EtxEventPriority 		Priority;
		public EtxEventEnabledState		UploadEnabled;
		public string 					Description;
		public string 					SchemaVersion;
		public List<XCEField> 			Fields;
		public List<XCEField> 			TemplateFields;
		public XCEEventPart				PartB;
		public XCEEventPart				PartC;

		public XCEEvent() 
		{
			// PartB and PartC get the same list, so fields from both parts land in one list in the
			// order they appear in the XML. The template header fields are later inserted at the
			// front of that list.
			Fields 		= new List<XCEField>();
			// Each part takes this shared list, so it must exist before either part is built.
			PartB 		= new XCEEventPart(Fields);
			PartC 		= new XCEEventPart(Fields);
		}

		// Parse the Event element
		public bool Parse(ParserContext ctx, bool fillOutTemplateFields, uint id, XmlReader reader)
		{
			// start from the <Event> element in the xml
			if (!ProcessAttributes(ctx, reader, ProcessEventAttribute))
			{
				ctx.Errors.Add("Event attributes are not well formed");
                return false;
			}

			// move to our first child element under <Event>, ie the <PartB> or <PartC> or <Description>
			if (!XCEFile.ProcessElements(ctx, reader, "Event", ProcessSchemaPart))
			{
				ctx.Errors.Add("Failed parsing one of our Schema Parts in Event: " + Name);
				return false;
			}

			// Compute the schema version for this event
			Id = id;

			// Example: with Abbreviation "X", PartB Version "2" and PartC Version "3", this gives
			// "0.7X-2.3". With no abbreviation it gives "0.72.3". A missing part keeps the Version
			// "0" set in its constructor.
			SchemaVersion = "0.7";
			if (null != PartB.Abbreviation && "" != PartB.Abbreviation)
				SchemaVersion = SchemaVersion + PartB.Abbreviation + "-";

			SchemaVersion = SchemaVersion + PartB.Version + "." + PartC.Version;

			// Check if we need to expand out any headers from templates
			if (fillOutTemplateFields)
			{
				// ProcessTemplate inserts into Fields, not into this list. Its false result, for
				// an abbreviation with no template, is ignored, so such an event still parses.
				TemplateFields = new List<XCEField>();
				ProcessTemplate();
			}

			return true;
		}

		bool ProcessSchemaPart(ParserContext ctx, XmlReader reader, string name)
		{

			if (name == "Description")
			{
				// ReadString leaves the reader on the end tag, so ProcessElements goes on to the
				// next sibling
				Description = reader.ReadString();
			}
			else if (name == "PartB")
			{
				if (!PartB.Parse(ctx, reader, "PartB"))
					return false;
			}
			else if (name == "PartC")
			{
				if (!PartC.Parse(ctx, reader, "PartC"))
					return false;
			}
			
			return true;

		}

		public delegate bool ProcessAttributeCallback(ParserContext ctx, string name, string val);

		public static bool ProcessAttributes(ParserContext ctx, XmlReader reader, ProcessAttributeCallback processAttributeCallback)
		{
			// An element with no attributes at all fails here, so an Event, PartB, PartC or Field
			// without attributes fails its whole parse.
			if (!reader.MoveToFirstAttribute())
			{
				return false;
			}

			do
			{
				// The callback's result is ignored, so one attribute can never stop the loop.
				processAttributeCallback(ctx, reader.LocalName, reader.Value);
			}
			while (reader.MoveToNextAttribute());

			// get back to highest node
			return reader.MoveToElement();
		}

		bool ProcessEventAttribute(ParserContext ctx, string name, string val)
		{
			if (name == "Name")
			{
				Name = val;
			}
			else if (name == "Latency")
			{
				Latency = ParseEventLatency(val);
			}
			else if (name == "Priority")
			{
				Priority = ParseEventPriority(val);
			}
			else if (name == "UploadEnabled")
			{
				UploadEnabled = ParseEventEnabledState(val);
			}
			else if (name == "PopulationSampleRate")
			{
				PopulationSampleRate = XCEFile.ParsePopulationSample(val);
			}


			// we dont return false for attribs that we dont know.  Schema can change
			// and we dont necessarily need every attrib the schema throws at us
			return true;
		}

		public static EtxEventEnabledState ParseEventEnabledState(string val)
		{
			if ( "Off" == val ) return EtxEventEnabledState.Off;
			if ( "ProviderDefault" == val ) return EtxEventEnabledState.ProviderDefault;
			if ( "On" == val ) return EtxEventEnabledState.On;

			// Matching is exact and case-sensitive. Any other value, null included, gives
			// Undefined instead of an error.
			return EtxEventEnabledState.Undefined;

		}


		public static EtxEventLatency ParseEventLatency(string val)
		{
			if ( "Normal" == val ) return EtxEventLatency.Normal;
			if ( "RealTime" == val ) return EtxEventLatency.RealTime;
			if ( "ProviderDefault" == val ) return EtxEventLatency.ProviderDefault;
			// Unrecognized values become Undefined, so the manifest is not rejected.
			return EtxEventLatency.Undefined; // failed to find value

		}

		EtxEventPriority ParseEventPriority(string val)
		{
			if ( "Normal" == val ) return EtxEventPriority.Normal;
			if ( "Critical" == val ) return EtxEventPriority.Critical;
			if ( "ProviderDefault" == val ) return EtxEventPriority.ProviderDefault;
			// Unrecognized values become Undefined, so the manifest is not rejected.
			return EtxEventPriority.Undefined;
		}

		// Expand out header fields from template
		bool ProcessTemplate()
		{
			// The Abbreviation value tells us if and which template to use
			string abbrev = PartB.Abbreviation;

			// if our template table does not have the abbreviation 
			// we are done processing this type
			if (!XCETemplates.Templates.ContainsKey(abbrev))
				return false;

			// Template fields go before the PartB and PartC fields, so they come first in each
			// generated send method. InsertRange copies references, so events using the same
			// template share those XCEField objects.
			Fields.InsertRange(0, XCETemplates.Templates[abbrev]);

			return true;
		}
	}

	public class XCEEventPart
	{
		public string Version;
		public string Abbreviation;
        public List<XCEField> Fields;

        public XCEEventPart(List<XCEField> fields)
		{
            Fields = fields;
			// These defaults stay when the part element or its attributes are absent.
			Version = "0"; // Set to 0 if there is no PartB element on the header
			Abbreviation = ""; // Empty string means that no PartB is defined

		}

		// Parse a XCE <PartB> or <PartC> element  The reader will be positioned 
		// on the appropriate element when this is called
		public bool Parse( ParserContext ctx, XmlReader reader, string name  )
		{

			// parse the attributes of the part
			if (!XCEEvent.ProcessAttributes(ctx, reader, ProcessAttribute))
				return false;

			// parse the fields of the part
			if (!XCEFile.ProcessElements(ctx, reader.ReadSubtree(), name, ProcessFields, true))
				return false;

			return true;
		}

		bool ProcessAttribute(ParserContext ctx, string name, string val)
		{
			if (name == "Version")
			{
				Version = val;
			}
			else if (name == "Abbreviation")
			{
				Abbreviation = val;
			}
				
			// we dont return false for attribs that we dont know.  Schema can change
			// and we dont necessarily need every attrib the schema throws at us
			return true;
		}

		// parse the fields in the part 
		bool ProcessFields(ParserContext ctx, XmlReader reader, string name)
		{
			// name is the child element just found. Only Field children are kept, and any other
			// element is skipped without error.
			if (name == "Field")
			{
				XCEField field = new XCEField();
				if (!field.Parse(ctx, reader, name))
				{
					ctx.Errors.Add("Failed to parse field");
					return false;
				}

				// Special case for binary or counted string.  Add the length field
				// before the binary blob
				if (field.Type == EtxFieldType.Binary || field.Type == EtxFieldType.CountedUnicodeString)
				{
                    // length field for binary has the same name as the binary field appended with _length
                    XCEField lengthField = new XCEField();
                    // The length field is added right before its data field, so the generated
                    // parameter order is name_length first, then name. A field already called
                    // name_length would clash with it.
                    lengthField.Name = field.Name + "_length";
                    // Length fields are always UInt32, whatever the size of the data.
                    lengthField.Type = EtxFieldType.UInt32;
                    lengthField.IsLengthField = true;

                    Fields.Add(lengthField);
				}

				Fields.Add(field);

			}

			return true;
		}
	} // end class

	public class XCEField
	{
		public string 		Name;
		public EtxFieldType Type;
		public string 		Description;
        public bool         IsLengthField; // true for special length fields generated for binary or counted strings

        public XCEField()
        {
            IsLengthField = false;
        }

        public XCEField(string name, EtxFieldType type, string desc)
        {
            IsLengthField = false;
            Name = name;
			Type = type;

            if (desc != null)
            {
			    Description = desc;
            }
			
        }
		
		// Start parsing at the element <Field> in the XCE
		public bool Parse(ParserContext ctx, XmlReader reader, string parentName)
		{
			// process attributes on the <Field> element
			if ( !XCEEvent.ProcessAttributes( ctx, reader, ProcessAttribute))
				return false;

			// process our <Description> element which is a child of <Field>
			// return with reader still on <Field>
			return XCEFile.ProcessElements( ctx, reader.ReadSubtree(), "Field", ProcessElement, true);
		}

		// after finding a child element, process it 
		bool ProcessElement(ParserContext ctx, XmlReader reader, string name)
		{

			if ( name == "Description")
			{
				Description = reader.ReadString();
			};

			return true;
		}

		// Process attributes of <Field>
		public bool ProcessAttribute(ParserContext ctx, string name, string val)
		{
			if (name == "Name")
			{
				Name = val;
			}
			else if (name == "Type")
			{
				Type = ParseFieldType(val);
			}

			// we dont return false for attribs that we dont know.  Schema can change
			// and we dont necessarily need every attrib the schema throws at us
			return true;
		}

		EtxFieldType ParseFieldType( string val )
		{
			if ( "UnicodeString" == val ) return EtxFieldType.UnicodeString;
			if ( "Int8" == val ) return EtxFieldType.Int8;
			if ( "UInt8" == val) return EtxFieldType.UInt8;
			if ( "Int16" == val ) return EtxFieldType.Int16;
			if ( "UInt16" == val ) return EtxFieldType.UInt16;
			if ( "Int32" == val ) return EtxFieldType.Int32;
			if ( "UInt32" == val ) return EtxFieldType.UInt32;
			if ( "Int64" == val ) return EtxFieldType.Int64;
			if ( "UInt64" == val ) return EtxFieldType.UInt64;
			if ( "Float" == val ) return EtxFieldType.Float;
			if ( "Double" == val ) return EtxFieldType.Double;
			if ( "Boolean" == val ) return EtxFieldType.Boolean;
			if ( "Binary" == val ) return EtxFieldType.Binary;
			if ( "GUID" == val ) return EtxFieldType.GUID;
			if ( "Pointer" == val ) return EtxFieldType.Pointer;
			if ( "FILETIME" == val ) return EtxFieldType.FILETIME;
			if ( "SYSTEMTIME" == val ) return EtxFieldType.SYSTEMTIME;
			if ( "CountedUnicodeString" == val ) return EtxFieldType.CountedUnicodeString;
			if ( "IPv4" == val ) return EtxFieldType.IPv4;
			if ( "IPv6" == val ) return EtxFieldType.IPv6;

			// Type names are matched case-sensitively. An unknown or missing Type becomes
			// MaxValue, and the C# wrapper generator throws when it cannot map that type.
			return EtxFieldType.MaxValue ;

		}

	} // end class XCEField


	// Holds the state of the parsing while the parsers are processing
	// elements
	public class ParserContext
	{
        /// <summary>
        /// This list is shared by reference, not copied.
        /// </summary>
        public List<string> Errors; // accumulated error messages

        public ParserContext(List<string> errors)
        {
            Errors = errors;
        }
	}

	// Represents XCE manifest stream containing a Provider and EventManifest tags
	// this class parses xml format XCE xml
	public class XCEFile
	{ 
		/// <summary>
		/// Events are kept in manifest order, and the generator writes them in this order.
		/// </summary>
		public List<XCEEvent>            Events;
		public string                    Name;
		public string                    GUID;
		public string                    Company;

		public string                    Application; 
		public string                    Contact; 
		public string                    Description;

		// defaults - these will be applied to the event if the event has no setting
		public EtxProviderLatency          DefaultLatency;
		public EtxProviderPriority         DefaultPriority;
		public EtxProviderEnabledState     DefaultUploadEnabledState;
		public EtxPopulationSample         DefaultPopulationSample;

		bool							fillOutTemplateData = false; 

		/// <summary>
		/// ParseXml hands this same list to ParserContext, so errors from every nested parser
		/// collect here.
		/// </summary>
		public List<string>            Errors = new List<string>();


		public XCEFile(bool shouldFillOutTemplateData = false)
		{
			// This setting is passed to every event, so template expansion applies to the whole
			// file or to none of it.
			fillOutTemplateData = shouldFillOutTemplateData;
			Events = new List<XCEEvent>();
		}

		// Parse an xml file on disk into this object
		public bool ParseFile( string filename )
		{
			return ParseXml(File.ReadAllText(filename));
		}

		public bool ParseXml( string xml )
		{
			// The text is read as it is, with no second decoding. Setting
			// XmlResolver to null stops the reader from loading external entities or DTDs.
			XmlTextReader textReader = new XmlTextReader(new StringReader(xml));
			textReader.XmlResolver = null;
			var ctx = new ParserContext(Errors);

			// Get first element.  Start at the root
			return ProcessElements(ctx, textReader, "EtxManifest", ProcessElement); 

		}

		public delegate bool ProcessElementCallback(ParserContext ctx, XmlReader reader, string element);

		// Read elements until we hit the ending tag for EtxManifest.  This
		// will be called by several functions that process the top level tags
		// get first element
		// enumerate each elememnt
		// find matching end tag
		public static bool ProcessElements(ParserContext ctx, XmlReader reader, string parentElement, ProcessElementCallback processElementCallback, bool allowNoEndTag = false)
		{
			// The callback may read the element's children itself. This loop then carries on from
			// wherever the callback left the reader.
			while (reader.Read())
			{
				string name;
				if (reader.NodeType == XmlNodeType.Element)
				{
					name = reader.LocalName;

					// Tell the callback that we found a node, we let the callback function
					// read whatever cildren of this node that they want since they know how.
                    if (!processElementCallback(ctx, reader, name))
						return false;
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					name = reader.LocalName;

					// Only an end tag whose name matches the parent ends the loop. End tags of
					// nested elements with other names are passed over.
					if (name == parentElement)
						return true;
				}
			}

			// allowNoEndTag is used with ReadSubtree readers. A subtree can end without this loop
			// ever seeing the parent's end tag, and that still counts as success.
			if(!allowNoEndTag)
				ctx.Errors.Add("No matching end tag for:  " + parentElement);
			return allowNoEndTag;
		}

		public delegate bool ProcessTextElement( ParserContext ctx, string key, string val );

		// Read elements until we hit the ending tag for EtxManifest.  This
		// will be called by several functions that process the top level tags
		//
		// Call back with key/value pairs
		public static bool ProcessTextElements( ParserContext ctx, XmlReader reader, string parentElement, ProcessTextElement processTextElement )
		{
			// Text is paired with the most recent start element, even one nested deeper. Text seen
			// before any element is passed with a null name.
			string prevName = null;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					prevName = reader.LocalName;
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (parentElement == reader.LocalName)
						return true;
				}
				// only process text when we have a previous name set so we know our 
				// name/value pair
				else if (reader.NodeType == XmlNodeType.Text )
				{
					// Every callback shown returns true, so this branch only fails through an
					// exception.
					if (!processTextElement(ctx, prevName, reader.Value ))
						return false;
				}
			}

			ctx.Errors.Add("No matching end tag for:  " + parentElement);
			return false;
		}

		// After we see a child element of EtxManifest and Provider we process them
		// Our root element is EtxManifest 
		bool ProcessElement(ParserContext ctx, XmlReader reader, string name)
		{
			// currently we get called on every child element after <Provider>
			// and <EtxManifest>.  
			if (name == "Provider")
			{
                // Read the Provider element
                if (!ProcessTextElements(ctx, reader, "Provider", ProcessProviderTextElement))
                {
                    // Parsing stops at the first failing block. Blocks after it are not read.
                    ctx.Errors.Add("Provider block had errors");
                    return false;
                }
            }
			else if (name == "DefaultSettings")
			{
                if (!ProcessTextElements(ctx, reader, "DefaultSettings", ProcessDefaultSettingsTextElement))
                {
                    ctx.Errors.Add("DefaultSettings block had errors");
                    return false;
                }
            
            }
			else if (name == "Events")
			{

                // ParseEvents reads until the Events end tag. The outer loop then resumes after
                // it.
                if (!ParseEvents(ctx, reader))
                {
					ctx.Errors.Add("Parsing Events tag had errors");
                    return false;
                }

			}

			return true;
		}

		// The events are children of the Events tag
		bool ParseEvents( ParserContext ctx, XmlReader reader )
		{
			// Ids restart at 1 for each Events block this method parses.
			uint eventCounter = 1; // codegen+registration assumes that the ids are sequential

			// iterate over individual Event entries
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.LocalName == "Events")
						return true;
				}
				// every time we find an Event element make an Event
				// tell the Event to parse itself. The reader will
				// be positioned at *this* Event element
				else if (reader.NodeType == XmlNodeType.Element)
				{
					// Every child element of Events is parsed as an event, whatever its name.
					XCEEvent e = new XCEEvent();                   
					// Ids start at 1 and rise by one per event in manifest order. The counter also
					// advances for an event that fails, but parsing stops there.
					if (!e.Parse(ctx, fillOutTemplateData, eventCounter++, reader))
					{
						ctx.Errors.Add("Parsing Events block failed");
                    return false;
					}

					Events.Add(e);
                    }
                }

            return true;
        }

		bool ProcessProviderTextElement(ParserContext ctx, string name, string val)
		{
				// Element names are case-sensitive, and unknown names are ignored.
				if(name == "Name")
				{
					Name = val;
				}
				else if(name == "Guid")
				{
					GUID = val;
				};

			return true;
		}
		
		public static EtxProviderEnabledState ParseProviderEnabledState(string val)
		{
			if ( "ForceOff" == val ) return EtxProviderEnabledState.ForceOff;
			if ( "OffByDefault" == val ) return EtxProviderEnabledState.OffByDefault;
			if ( "OnByDefault" == val ) return EtxProviderEnabledState.OnByDefault;
			if ( "ForceOn" == val ) return EtxProviderEnabledState.ForceOn;

			return EtxProviderEnabledState.Undefined;
		}


		public static EtxProviderLatency ParseProviderLatency( string val )
		{
			if ( "Normal" == val ) return EtxProviderLatency.EtxProviderLatency_Normal;
			if ( "RealTime" == val ) return EtxProviderLatency.EtxProviderLatency_RealTime;
			// Provider latency has no ProviderDefault value, unlike event latency.
			return EtxProviderLatency.EtxProviderLatency_Undefined;
		}

		public static EtxProviderPriority ParseProviderPriority(string val)
		{
			if ( "Normal" == val ) return EtxProviderPriority.Normal;
			if ( "Critical" == val ) return EtxProviderPriority.Critical;
			return EtxProviderPriority.Undefined;
		}

		public static EtxPopulationSample ParsePopulationSample(string val)
		{
			// if no population sample is set we use the provider default
			if ("ProviderDefault" == val) return EtxPopulationSample.UseProviderPopulationSample;
			// Anything other than these two keywords must be a decimal number. Convert.ToUInt32
			// throws on text that is not a number, on a negative value or on one above
			// UInt32.MaxValue, and the exception leaves the parse uncaught.
			if ("SystemDefault" == val) return EtxPopulationSample.UseSystemPopulationSample;

			// otherwise we have a number
			return (EtxPopulationSample)Convert.ToUInt32(val);
		}

		// The reader will be positioned on top of the <DefaultSettings> element
		// the reader is at the top of <DefaultSettings>
		bool ProcessDefaultSettingsTextElement(ParserContext ctx, string name, string val)
		{
				// A setting that is absent keeps the enum's default value.
				if(name == "Latency")
				{
					DefaultLatency = ParseProviderLatency(val);
				}
				else if(name == "Priority")
				{
					DefaultPriority = ParseProviderPriority(val);
				}
				else if(name == "UploadEnabled")
				{
					DefaultUploadEnabledState = ParseProviderEnabledState(val);
				}
				else if(name == "PopulationSampleRate")
				{
					DefaultPopulationSample = ParsePopulationSample(val);
				};

			return true;
		}

	}
}
