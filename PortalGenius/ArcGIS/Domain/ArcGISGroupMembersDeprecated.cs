/*
 * Turns plain username lists into ArcGISGroupMember objects. Each name from Users is tagged Member
 * and each name from Admins is tagged Admin.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISGroupMembersDeprecated
    {
        public ArcGISGroupMembersDeprecated()
        {
            Users = new List<string>();
            Admins = new List<string>();
        }
        public IEnumerable<string> Users { get; set; }
        public IEnumerable<string> Admins { get; set; }

        public IEnumerable<ArcGISGroupMember> ConvertMembersToArcGISGroupMembers()
        {
            List<ArcGISGroupMember> result = new List<ArcGISGroupMember>();

            // The null-conditional calls skip a null list. Members are added before admins, so a
            // name found in both lists gives two entries, with Member first.
            Users?.ForEach(x => result.Add(CreateMember(x, ArcGISGroupMemberType.Member)));
            Admins?.ForEach(x => result.Add(CreateMember(x, ArcGISGroupMemberType.Admin)));

            return result;
        }

        private ArcGISGroupMember CreateMember(string user, ArcGISGroupMemberType memberType)
        {
            return new ArcGISGroupMember
            {
                Username = user,
                MemberType = memberType
            };
        }
    }
}
