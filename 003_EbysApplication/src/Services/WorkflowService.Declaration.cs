using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Application.DTOs;
using Ebys.Application.Validators;
using Microsoft.Extensions.Logging;

namespace Ebys.Application.Services;

public partial class WorkflowService : IWorkflowService
{
}
