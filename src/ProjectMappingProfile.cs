/*
 * Registers AutoMapper maps between project contracts, project models, running-scan entries and
 * updater settings, all created by MapProject from the constructor.
 */
using System;
using AI.Domain.Scan;
using AI.Enterprise.Models.Project;
using AI.Enterprise.Models.ProjectWizard;
using AutoMapper;

namespace AI.Enterprise.Mappings
{
    public class ProjectMappingProfile : Profile
    {
        public ProjectMappingProfile()
        {
            MapProject();
        }

        private void MapProject()
        {
            CreateMap<Messages.DataContracts.Project, ProjectModel>().ReverseMap();

            CreateMap<ActiveScanItem, ProjectModel>()
                .ForMember(x => x.Id, opt => opt.MapFrom(x => x.ProjectId))
                .ForMember(x => x.Name, opt => opt.MapFrom(x => x.ProjectName))
                .ForMember(x => x.SettingsId, opt => opt.MapFrom(x => Guid.Empty))
                .ForMember(x => x.CreationDate, opt => opt.Ignore());

            CreateMap<ProjectWithExtendedInfoModel, Messages.DataContracts.Project>()
                .ForMember(dest => dest.FilePatterns, opt => opt.Ignore())
                .ForMember(dest => dest.LastScanDate, opt => opt.MapFrom(source => source.LastScan.Date));

            CreateMap<Messages.DataContracts.ScanSettings.UpdaterInfo, UpdaterInfoModel>().ReverseMap();
        }
    }
}
