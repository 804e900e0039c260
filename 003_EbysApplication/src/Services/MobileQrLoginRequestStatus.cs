/*
 * Lists the states of a mobile QR login request, with explicit values from 0 to 3.
 */
using System.Security.Cryptography;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using FluentValidation;

namespace Ebys.Application.Services;

public enum MobileQrLoginRequestStatus
{
    Active    = 0,
    Consumed  = 1,
    Expired   = 2,
    Cancelled = 3,
}
