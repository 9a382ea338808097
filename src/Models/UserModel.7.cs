/*
 * Searches user records that match a set of filters and returns them as a list of
 * UserPersonalDetails. The filters become SQL parameters, the clinician repository runs the query,
 * and each returned value is copied into a new details object.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DORNEVIO.Utilities;
using DORNEVIO.Utilities.Interface;
using DORNEVIO.Utilities.Services;
using DORNEVIO.Classes;
using static DORNEVIO.Utilities.Interface.Contracts;
using DORNEVIO.HealthOne.Entity;
using DORNEVIO.HealthOne.Repository.Interface;
using Microsoft.Data.SqlClient;

namespace DORNEVIO.Models
{
    public partial class UserModel : MasterModel
    {
        /// <summary>
        /// Every filter argument is passed unchanged to the parameter builder, so nullable ones
        /// such as siteId or nonClinician reach it as null when the caller leaves them unset.
        /// </summary>
        public async Task<List<UserPersonalDetails>> GetClinicianDetails(int roleId, int? siteId, bool activeOnly, int? userId, string firstName, string middleName, string LastName, bool? nonClinician, string userName, string location)
        {
            var result = new List<UserPersonalDetails>();
            
            try
            {
                // ctrIds is always null here; no caller value can reach this parameter.
                IEnumerable<int?> ctrIds = null;
                SqlParameter[] parameters = RepositoryExtensions.BuildSearchClinicianParams(userName, firstName, middleName, LastName, location, activeOnly, userId, nonClinician, roleId, siteId, ctrIds);
                var response = await UnitOfWork.ClinicanRepository.GetClinicianDetails(parameters);
                // A null response skips the mapping, so the method returns the empty list created
                // above instead of null.
                if (response != null)
                {
                    // Some names differ between source and target: EmploymentTypeId fills
                    // EnrollmentTypeId and TotalConsultationPerDay fills Authority.
                    result = response.Values.Select(user => new UserPersonalDetails
                    {
                        AllowAppointment = user.AllowAppointment,
                        UserId = user.UserId,
                        UserName = user.UserName,
                        FirstName = user.FirstName,
                        FirstNameAlias = user.FirstNameAlias,
                        MiddleName = user.MiddleName,
                        MiddleNameAlias = user.MiddleNameAlias,
                        LastName = user.LastName,
                        LastNameAlias = user.LastNameAlias,
                        CountryCode = user.CountryCode,
                        Mobile = user.Mobile,
                        Email = user.Email,
                        IsActive = user.IsActive,
                        IsResource = user.IsResource,
                        RoleName = user.RoleName,
                        DepartmentName = user.DepartmentName,
                        SpecialityName = user.SpecialityName,
                        EnrollmentTypeId = user.EmploymentTypeId,
                        Authority = user.TotalConsultationPerDay,
                        Qualifications = user.Qualifications,
                        LocationName = user.LocationName,
                        CityName = user.CityName
                    }).ToList(); 
                    
                } 
            }
            catch (DataAccessException ex)
            {
                throw; // Let service layer handle logging and response
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with the original as its inner exception.
                // DataAccessException never reaches this block, because the first matching catch
                // wins and the one above rethrows it unchanged.
                throw new Exception("An unexpected error occurred while fetching clinician details.", ex);
            }
            return result;
        }
    }
}
