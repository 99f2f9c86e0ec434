/*
 * Stand-in for the maker's Ycc port I/O library (a device driver on Windows), built to libYcc.so.
 * It serves PCI configuration mechanism 1 only: the address written to port 0xCF8 selects a
 * device and register, and a dword read from port 0xCFC reads that register from
 * <root>/0000:BB:DD.F/config, root being YCC_PCI_ROOT or else /sys/bus/pci/devices.
 * An absent device, or a disabled address, reads 0xFFFFFFFF; other ports are ignored.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define PCI_CONFIG_ADDRESS 0xCF8u
#define PCI_CONFIG_DATA 0xCFCu

static uint32_t config_address;

void gb_outpd(uint32_t port, uint32_t value)
{
    if (port == PCI_CONFIG_ADDRESS)
        config_address = value;
}

uint32_t gb_inpd(uint32_t port)
{
    const char *root = getenv("YCC_PCI_ROOT");
    char path[4096];
    unsigned char bytes[4];
    uint32_t value = 0xFFFFFFFFu;
    FILE *config;

    if (port != PCI_CONFIG_DATA || !(config_address & 0x80000000u))
        return value;

    snprintf(path, sizeof path, "%s/0000:%02x:%02x.%x/config",
             root && *root ? root : "/sys/bus/pci/devices",
             (config_address >> 16) & 0xFFu, (config_address >> 11) & 0x1Fu, (config_address >> 8) & 0x7u);

    config = fopen(path, "rb");
    if (!config)
        return value;
    if (fseek(config, (long)(config_address & 0xFCu), SEEK_SET) == 0 && fread(bytes, 1, 4, config) == 4)
        value = bytes[0] | (uint32_t)bytes[1] << 8 | (uint32_t)bytes[2] << 16 | (uint32_t)bytes[3] << 24;
    fclose(config);
    return value;
}
