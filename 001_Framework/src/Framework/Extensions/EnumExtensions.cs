/*
 * Reads display text for enum members by reflection and builds TextValue lists from an enum's
 * members for selection controls. The text comes either from a DescriptionAttribute or from the
 * GroupEnum attribute whose Group matches a given group name. Lookups take a member as an Enum
 * value, its name or its int value; the int overloads scan the fields and parse each name back to
 * compare. A lookup that finds no matching attribute yields an empty string, and each list builder
 * either drops or keeps members without text. The sequence helper ForEach relies on IsNullOrEmpty
 * to skip null or empty input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;


namespace Framework.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Runs the action on each item in order; a null or empty source or a null action does
        /// nothing instead of throwing.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source.IsNullOrEmpty() || action == null)
            {
                return;
            }
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            // Any() stops at the first element, so a lazy sequence is only partly enumerated here;
            // ForEach then enumerates it again from the start.
            return (source == null) || !source.Any();
        }

        public static string GetEnumDesc(this Type e, string value)
        {
            if (string.IsNullOrEmpty(value))return string.Empty;

            // value is a member name, e.g. "Active"; the first DescriptionAttribute on that field
            // supplies the text, and a field without one gives an empty string.
            if (e.GetField(value).GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault() is DescriptionAttribute attr)
            {
                return attr.Description;
            }

            return string.Empty;

        }

        public static string GetEnumDesc(this Type e, string value, string groupName)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            // A field may carry several GroupEnum attributes; the first whose Group equals
            // groupName (case-sensitive string equality) wins, and other groups' names are
            // ignored.
            GroupEnum enumModel = e.GetField(value).GetCustomAttributes(typeof(GroupEnum), true).OfType<GroupEnum>().FirstOrDefault(x => x.Group == groupName);
            if (enumModel != null)
            {
                return enumModel.DisplayName;
            }

            return string.Empty;

        }

        public static string GetEnumDesc(this Type e, int? value)
        {
            if (!value.HasValue) return string.Empty;

            // value__ is the instance field that holds an enum's underlying value, so it is
            // excluded, and each remaining name is parsed back and unboxed to int for comparison;
            // e.g. value 2 picks the first field whose parsed value is 2, so aliases sharing 2
            // resolve to whichever one reflection lists first.
            var field = e.GetFields().Where(s => s.Name != "value__" && (int)Enum.Parse(e, s.Name) == value).FirstOrDefault();

            if (field != null && field.GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault() is DescriptionAttribute desAttr)
            {
                return desAttr.Description;
            }
            return string.Empty;
        }

        public static string GetEnumDesc(this Type e, int? value, string groupName)
        {
            if (!value.HasValue) return string.Empty;

            // Same value-to-field search as the ungrouped overload; an unmatched value leaves
            // field null and falls through to an empty string.
            var field = e.GetFields().Where(s => s.Name != "value__" && (int)Enum.Parse(e, s.Name) == value).FirstOrDefault();

            if (field != null)
            {
                GroupEnum enumModel = field.GetCustomAttributes(typeof(GroupEnum), true).OfType<GroupEnum>().FirstOrDefault(x => x.Group == groupName);
                if (enumModel != null)
                {
                    return enumModel.DisplayName;
                }
            }
            return string.Empty;
        }

        public static List<TextValue> ListItem(this Type e)
        {
            // One entry per named member, with Value as the int value in decimal text; e.g. a
            // member with value 3 and description "Closed" gives Text "Closed" and Value "3", and
            // the final Where drops members that have no description.
            return e.GetFields().Where(s => s.Name != "value__").Select(s =>
            {

                TextValue vs = new TextValue();
                vs.Text = (s.GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault() as DescriptionAttribute)
                               ?.Description;
                vs.Value = ((int)Enum.Parse(e, s.Name)).ToString();
                return vs;
            }).Where(s => !string.IsNullOrEmpty(s.Text)).ToList();
        }

        public static List<TextValue> ListItem(this Type e, string groupName)
        {
            return e.GetFields().Where(s => s.Name != "value__").Select(s =>
            {

                TextValue vs = new TextValue();
                // Text is set only from a GroupEnum tagged with groupName, so the list holds just
                // the members assigned to that group.
                vs.Text = (s.GetCustomAttributes(typeof(GroupEnum), true).OfType<GroupEnum>().FirstOrDefault(x => x.Group == groupName))?.DisplayName;
                vs.Value = ((int)Enum.Parse(e, s.Name)).ToString();
                return vs;
            }).Where(s => !string.IsNullOrEmpty(s.Text)).ToList();

           
        }


        public static List<TextValue> ListItemByNameValue(this Type e)
        {
            // Uses the member name as Text instead of any attribute text; since member names are
            // never empty, the trailing filter keeps every member.
            return e.GetFields().Where(s => s.Name != "value__").Select(s =>
                        new TextValue() { Text = s.Name, Value = ((int)Enum.Parse(e, s.Name)).ToString() })
                        .Where(s => !string.IsNullOrEmpty(s.Text)).ToList();
        }

        public static List<TextValue> ListItemByNameValue(this Type e,string groupName)
        {
            // Group membership is tested before projecting, so only members carrying a GroupEnum
            // for groupName appear, listed by name and int value.
            return e.GetFields().Where(s => s.Name != "value__" && s.GetCustomAttributes(typeof(GroupEnum), true).OfType<GroupEnum>().Any(x => x.Group == groupName)).Select(s =>
                        new TextValue() { Text = s.Name, Value = ((int)Enum.Parse(e, s.Name)).ToString() })
                        .Where(s => !string.IsNullOrEmpty(s.Text)).ToList();
        }

        public static List<TextValue> ListItemByName(this Type e)
        {
            // Drops the first reflected field and then also excludes value__; Value is the member
            // name rather than its number, and members without a description stay in the list with
            // a null Text.
            return e.GetFields().Skip(1).Where(s => s.Name != "value__").Select(s =>
            {
                TextValue vs = new TextValue();
                vs.Text = (s.GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault() as DescriptionAttribute)?.Description;
                vs.Value = s.Name;
                return vs;
            }).ToList();
        }

        public static List<TextValue> ListItemByName(this Type e, string groupName)
        {
            return e.GetFields().Skip(1).Where(s => s.Name != "value__").Select(s =>
            {
                TextValue vs = new TextValue();
                // Same as the ungrouped version, with the text taken from the GroupEnum for
                // groupName; members outside the group are kept with a null Text.
                vs.Text =(s.GetCustomAttributes(typeof(GroupEnum), true).OfType<GroupEnum>().FirstOrDefault(x => x.Group == groupName))?.DisplayName;
                vs.Value = s.Name;
                return vs;
            }).ToList();
        }

        public static string GetEnumDesc(this Enum e)
        {
            try
            {
                if (e == null) return string.Empty;

                // ToString gives the member name for a defined value, which locates its field; an
                // undefined value has no such field, and the resulting exception is caught below.
                if (e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault() is DescriptionAttribute attr)
                {
                    return attr.Description;
                }

                return string.Empty;
            }
            catch (Exception ex)
            {

                // Any failure is returned as the exception's message, so callers receive that text
                // in place of a description rather than an exception.
                return ex.Message;
            }
        }

        public static string GetEnumDesc(this Enum e, string groupName)
        {
            try
            {
                if (e == null) return string.Empty;

                // Finds the member's field as above and picks the GroupEnum whose Group equals
                // groupName.
                GroupEnum enumModel = e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(GroupEnum), true).OfType<GroupEnum>().FirstOrDefault(x => x.Group == groupName);
                if (enumModel != null)
                {
                    return enumModel.DisplayName;
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
